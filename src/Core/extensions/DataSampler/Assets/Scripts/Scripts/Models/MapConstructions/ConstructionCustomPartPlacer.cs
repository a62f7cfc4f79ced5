/*
 * Marks a slot on a ConstructionObject where custom objects may be placed.
 * ConnectableCustomObjects is a key into ModelsManager's placer-links table, whose entry lists the
 * allowed construction type names. PlacedObjects tracks what sits here, and destroyed entries are
 * pruned before each check. A single-object placer counts as full once it holds one live object,
 * which blocks further placement and disables its collider.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Models.SaveModels.NewSaveSystem;
using UnityEngine;

namespace Assets.Scripts.Models.MapConstructions
{
    public class ConstructionCustomPartPlacer : MonoBehaviour
    {
        public bool SingleObjectInPlacer;
        public string ConnectableCustomObjects;
        public List<ConstructionCustomObject> PlacedObjects = new List<ConstructionCustomObject>();
        public ConstructionObject MainObject;

        public BoxCollider Collider { get; set; }

        private void Awake()
        {
            Collider = GetComponent<BoxCollider>();
            
            // A missing key is only logged here. CanPlaceHere then rejects every type name for
            // this placer.
            if (!HasPlacerModelData())
            {
                string errorMessage = "Custom Placer wasnt initialized from references :" + ConnectableCustomObjects;

                if (MainObject != null)
                    errorMessage = errorMessage + "on object " + MainObject.name;
    
                Debug.LogError(errorMessage);
            }
        }
        
        public bool CanPlaceHere(string constructionCustomTypeName)
        {
            UpdatePlacedObjects();
            
            if (SingleObjectInPlacer && PlacedObjects.Count > 0)
                return false;
            
            // The key check comes first, so the table is indexed only with a key it contains. The
            // type name must then appear in that key's list.
            return HasPlacerModelData() && ModelsManager.ModelsData.ConstructionPlacersLinks.CustomConstructionsPlacersData[ConnectableCustomObjects].Contains(constructionCustomTypeName);
        }
        
        public void EnableConstructionMode(bool isEnable)
        {
            UpdatePlacedObjects();
            
            // A full single-object placer keeps its collider off even when construction mode is
            // switched on.
            if (SingleObjectInPlacer && PlacedObjects.Count > 0)
                Collider.enabled = false;
            else
                Collider.enabled = isEnable;
        }

        public void DestroyPlacedObjects()
        {
            // Null entries are skipped. Each destroyed object stays in the list until the next
            // UpdatePlacedObjects prunes it.
            for (int i = PlacedObjects.Count - 1; i >= 0; i--)
            {
                if (PlacedObjects[i] == null)
                    continue;

                PlacedObjects[i].DestroyCustomObject();
            }
        }

        private bool HasPlacerModelData()
        {
            return ModelsManager.ModelsData.ConstructionPlacersLinks.CustomConstructionsPlacersData.ContainsKey(ConnectableCustomObjects);
        }
        
        private void UpdatePlacedObjects()
        {
            // Unity's == null is also true for destroyed objects, so this drops both destroyed and
            // unassigned entries.
            PlacedObjects.RemoveAll(customConstruction => customConstruction == null);
        }
    }
}
