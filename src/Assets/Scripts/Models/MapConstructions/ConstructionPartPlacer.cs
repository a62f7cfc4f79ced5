/*
 * A socket on a construction piece that accepts other pieces. Its ConnectableObjects string is a
 * key into the PlacersData table in ModelsManager, whose list names the piece types allowed in
 * this socket. A key missing from the table is logged on Awake and makes CanPlaceHere always
 * return false. The BoxCollider is on only while construction mode is on and the socket is empty,
 * and PlaceObject turns it off when a piece is attached.
 */
using System;
using System.Security.Policy;
using Assets.Scripts.Controllers.MainManagers;
using UnityEngine;

namespace Assets.Scripts.Models.MapConstructions
{
    public class ConstructionPartPlacer : MonoBehaviour
    {
        public string ConnectableObjects;

        public ConstructionObject MainObject;
        public ConstructionObject PlacedObject;
        public int PlacerId;
        public bool FreezeRotation;
        public BoxCollider Collider { get; set; }

        void Awake()
        {
            Collider = GetComponent<BoxCollider>();
            if (!HasPlacerModelData())
            {
                var errorText = "Placer wasnt initialized from references :"+ConnectableObjects;
                if (MainObject != null)
                {
                    errorText += "on object " + MainObject.name;
                }
                Debug.LogError(errorText);
            }
        }

        public bool CanPlaceHere(string constructionDetailType)
        {
            if (HasPlacerModelData() &&
                ModelsManager.ModelsData.ConstructionPlacersLinks.PlacersData[ConnectableObjects].Contains(constructionDetailType))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps only the first object placed, so a call on an occupied socket does nothing. It
        /// also sets the back-link the child uses to free this socket when it is destroyed.
        /// </summary>
        public void PlaceObject(ConstructionObject constructionObject)
        {
            if (PlacedObject == null)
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

        /// <summary>
        /// Only empties the slot; the collider stays off until EnableConstructionMode(true) is
        /// called again.
        /// </summary>
        public void ChildWasDestroyed()
        {
            PlacedObject = null;
        }

        private bool HasPlacerModelData()
        {
            return ModelsManager.ModelsData.ConstructionPlacersLinks.PlacersData.ContainsKey(ConnectableObjects);
        }
    }
}
