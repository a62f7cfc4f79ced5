using System.Collections.Generic;
using Controllers.Map;
using Controllers.World.Boats;
using Models.SaveModels.Transport;
using UnityEngine;

namespace Controllers.World.Technics
{
    /// <summary>
    /// Spawns boat and car prefabs for map transports and keeps them by transport id. Initialize
    /// must be called first, because it creates both dictionaries. Each spawn instantiates the
    /// prefab named by the transport's template, places it, applies any saved custom state, and
    /// registers it under the transport id. RespawnCar and EnterTransport then look up these
    /// registries.
    /// </summary>
    public class TransportManager : MonoBehaviour
    {
        public Dictionary<string, SceneBoatViewController> Boats;
        public Dictionary<string, SceneCarViewController> Cars;

        public void Initialize()
        {
            Boats = new Dictionary<string, SceneBoatViewController>();
            Cars = new Dictionary<string, SceneCarViewController>();
        }

        /// <summary>
        /// The boat is lifted by its BoxCollider's local height, if it has one, above the given
        /// position. Saved custom state is applied only when the save is a boat save that carries
        /// one. Dictionary.Add throws if the transport id is already registered.
        /// </summary>
        public SceneBoatViewController SpawnBoatInPosition(MapTransportController transport, Vector3 position, Vector3 rotation)
        {
            SceneBoatViewController boatController = PlaceBoat(transport.TransportTemplate.PrefabName);
            boatController.Initialize(transport.TransportId);

            Vector3 pos = Vector3.zero;
            BoxCollider col = boatController.GetComponent<BoxCollider>();
            if (col != null)
            {
                pos.y += col.size.y;
            }

            boatController.gameObject.transform.position = position + pos;
            boatController.gameObject.transform.localEulerAngles = rotation;

            GlobalBoatSaveModel saveObj = transport.GetSaveModel() as GlobalBoatSaveModel;
            if (saveObj != null)
            {
                if (saveObj.CustomSaveModel != null)
                {
                    boatController.SetModel(saveObj.CustomSaveModel);
                }
            }

            Boats.Add(transport.TransportId, boatController);

            return boatController;
        }

        /// <summary>
        /// A car is placed 0.1 units above the position. Exactly one of SetModel, from a car save
        /// with custom state, or Initialize, from the template, sets it up. A duplicate transport
        /// id throws on Add.
        /// </summary>
        public SceneCarViewController SpawnCarInPosition(MapTransportController transport, Vector3 position, Vector3 rotation)
        {
            var carController = PlaceCar(transport.TransportTemplate.PrefabName);

            Vector3 yOffset = new Vector3(0, 0.1f, 0);
            carController.gameObject.transform.position = position + yOffset;
            carController.gameObject.transform.localEulerAngles = rotation;

            GlobalCarSaveModel saveObj = transport.GetSaveModel() as GlobalCarSaveModel;
            if (saveObj != null && saveObj.CustomSaveModel != null)
            {
                carController.SetModel(saveObj.CustomSaveModel);
            }
            else
            {
                carController.Initialize(transport.TransportTemplate);
            }

            Cars.Add(transport.TransportId, carController);

            return carController;
        }

        /// <summary>
        /// Expects the prefab to carry a SceneCarViewController on its root object; otherwise null
        /// is returned.
        /// </summary>
        private SceneCarViewController PlaceCar(string carPrefabName)
        {
            GameObject carGo = AssetResourcesManager.InstantiateFromReference(carPrefabName, null, false);
            return carGo.GetComponent<SceneCarViewController>();
        }

        private SceneBoatViewController PlaceBoat(string boatPrefabName)
        {
            GameObject boatGo = AssetResourcesManager.InstantiateFromReference(boatPrefabName, null, false);
            return boatGo.GetComponent<SceneBoatViewController>();
        }

        /// <summary>
        /// Does nothing while the player is in a car. Otherwise only the first car in the
        /// dictionary's enumeration order is moved, because the loop breaks after one entry.
        /// </summary>
        public void RespawnCar(Vector3 position, Vector3 rotation)
        {
            if (GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player.WorldInteractionController.CarViewController != null)
            {
                return;
            }

            foreach (KeyValuePair<string, SceneCarViewController> pair in Cars)
            {
                pair.Value.CachedTransform.position = position;
                pair.Value.CachedTransform.localEulerAngles = rotation;
                break;
            }
        }

        /// <summary>
        /// Boat ids are checked first; a matching boat receives PlayerEnter.
        /// </summary>
        public void EnterTransport(string transportId)
        {
            if (Boats.ContainsKey(transportId))
            {
                Boats[transportId].PlayerEnter();
            }
            else if (Cars.ContainsKey(transportId))
            {
            }
        }
    }
}
