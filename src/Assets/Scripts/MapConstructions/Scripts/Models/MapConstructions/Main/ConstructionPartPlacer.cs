/*
 * Attachment point on a construction that holds at most one child piece and accepts types listed
 * under ConnectableObjects in the main placer link table. Placing a piece links it in both
 * directions and shuts the collider. ChildWasDestroyed frees the slot, and construction mode opens
 * the collider only while the slot is empty.
 */
using System;
using UnityEngine;
using Controllers.World.Base;
using Controllers.MainManagers;

namespace Models.MapConstructions
{
    public class ConstructionPartPlacer : MonoBehaviour
    {
        public BoxCollider Collider { get; set; }
        public ConstructionObject MainObject;
        public ConstructionObject PlacedObject;
        public string ConnectableObjects;
        /// <summary>
        /// Child pieces save this value as their ParentPlacerId.
        /// </summary>
        public int PlacerId;
        public bool FreezeRotation;

        private void Awake()
        {
            Collider = GetComponent<BoxCollider>();
            if (!HasPlacerModelData())
            {
                string errorMessage = $"Placer wasnt initialized from references :{ConnectableObjects}";
                if(MainObject != null)
                {
                    errorMessage += $"on object {MainObject.name}";
                }
                Debug.LogError(errorMessage);
            }
        }

        public bool CanPlaceHere(string constructionDetailType)
        {
            // HasPlacerModelData is checked first, so the indexer never sees a missing key.
            if(HasPlacerModelData() && ModelsManager.ModelsData.ConstructionPlacersLinks.PlacersData[ConnectableObjects].Contains(constructionDetailType))
            {
                return true;
            }
            return false;
        }

        public void PlaceObject(ConstructionObject constructionObject)
        {
            // Placing onto an occupied placer is ignored, and the first link is kept.
            if(PlacedObject == null)
            {
                PlacedObject = constructionObject;
                constructionObject.ParentPlacer = this;
                Collider.enabled = false;
            }
        }

        public void EnableConstructionMode(bool isEnable)
        {
            if (isEnable && PlacedObject == null)
            {
                Collider.enabled = true;
            }
            else
            {
                Collider.enabled = false;
            }

        }

        public void ChildWasDestroyed()
        {
            // Only the slot is cleared; the collider keeps its state until EnableConstructionMode
            // runs again.
            PlacedObject = null;
        }

        private bool HasPlacerModelData()
        {
            return ModelsManager.ModelsData.ConstructionPlacersLinks.PlacersData.ContainsKey(ConnectableObjects);
        }
    }
}
