/*
 * Attachment point on a construction that accepts custom objects whose type names are listed under
 * ConnectableCustomObjects in the custom placer link table. It keeps the objects placed on it and
 * prunes destroyed ones before each check. It also turns its box collider on or off for
 * construction mode. A placer marked for a single object stays closed once it holds one.
 */
using System.Collections.Generic;
using Controllers;
using Controllers.MainManagers;
using UnityEngine;

namespace Models.MapConstructions
{
    public class ConstructionCustomPartPlacer : MonoBehaviour
    {
        public bool SingleObjectInPlacer;
        [HideInInspector]
        public List<ConstructionCustomObject> PlacedObjects = new List<ConstructionCustomObject>();
        public BoxCollider Collider { get; set; }
        public ConstructionObject MainObject;
        public string ConnectableCustomObjects;

        private void Awake()
        {
            // Awake only logs when the link key is missing; the placer stays active, and
            // CanPlaceHere returns false for it.
            Collider = GetComponent<BoxCollider>();
            if (!HasPlacerModelData())
            {
                string errorMessage = $"Custom Placer wasnt initialized from references :{ConnectableCustomObjects}";
                if (MainObject != null)
                {
                    errorMessage += $"on object {MainObject.name}";
                }
                Debug.LogError(errorMessage);
            }
        }

        public bool CanPlaceHere(string constructionCustomTypeName)
        {
            UpdatePlacedObjects();
            // Destroyed Unity objects compare equal to null, so pruning them first keeps the
            // occupancy count accurate.
            if (SingleObjectInPlacer && PlacedObjects.Count > 0)
            {
                return false;
            }
            // HasPlacerModelData short-circuits first, so the dictionary indexer only sees a key
            // that exists.
            return HasPlacerModelData() && ModelsManager.ModelsData.ConstructionPlacersLinks.CustomConstructionsPlacersData[ConnectableCustomObjects].Contains(constructionCustomTypeName);
        }

        public void EnableConstructionMode(bool isEnable)
        {
            UpdatePlacedObjects();
            if (SingleObjectInPlacer && PlacedObjects.Count > 0)
            {
                Collider.enabled = false;
                return;
            }

            Collider.enabled = isEnable;
        }
        public void DestroyPlacedObjects()
        {
            // Walks the list backwards and skips null entries, calling each remaining object's
            // ManualDestroy.
            for (int i = PlacedObjects.Count - 1; i >= 0; i--)
            {
                if (PlacedObjects[i] == null)
                    continue;
                PlacedObjects[i].ManualDestroy();
            }
        }

        private bool HasPlacerModelData()
        {
            return ModelsManager.ModelsData.ConstructionPlacersLinks.CustomConstructionsPlacersData.ContainsKey(ConnectableCustomObjects);
        }

        private void UpdatePlacedObjects()
        {
            PlacedObjects.RemoveAll(customConstruction => customConstruction == null);
        }
    }
}
