/*
 * Spawns boats and cars from map transport records and indexes the spawned controllers by
 * transport id. Initialize must be called first to create both dictionaries. Each spawn
 * instantiates the template's prefab, lifts it slightly above the requested position, sets its
 * rotation and applies the saved custom model when the transport's save model has one. RespawnCar
 * moves a stored car while the player is not driving, and EnterTransport puts the player into a
 * boat by id.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.Map;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Controllers.World.Boats;
using Assets.Scripts.Models.Maps;
using Assets.Scripts.Models.Maps.Controllers;
using Assets.Scripts.Models.Maps.Models;
using Assets.Scripts.Models.SaveModels.Transport;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Technics
{
    public class TransportManager : MonoBehaviour
    {
        public Dictionary<string, BoatController> Boats;
        public Dictionary<string, MainCarController> Cars;

        public void Initialize()
        {
            Boats = new Dictionary<string, BoatController>();
            Cars = new Dictionary<string, MainCarController>();
        }

        public BoatController SpawnBoatInPosition(MapTransportController transport, Vector3 position, Vector3 rotation)
        {
            var spawnedBoat = PlaceBoat(transport.TransportTemplate.PrefabName);
            // Boats are initialized with their id before they are positioned and given a model.
            // Cars are initialized from the template only when no saved model exists.
            spawnedBoat.Initialize(transport.TransportId);

            var spawnOffset = Vector3.zero;
            var collider = spawnedBoat.GetComponent<BoxCollider>();
            if (collider != null)
            {
                // The boat is lifted by the collider's full height. With size.y 2, it appears 2
                // units above the given position.
                spawnOffset.y += collider.size.y;
            }

            spawnedBoat.gameObject.transform.position = position + spawnOffset;
            spawnedBoat.gameObject.transform.localEulerAngles = rotation;

            var boatModel = transport.GetSaveModel() as GlobalBoatSaveModel;
            if (boatModel != null && boatModel.CustomSaveModel != null)
            {
                spawnedBoat.SetModel(boatModel.CustomSaveModel);
            }

            // Dictionary.Add throws if the same transport id is spawned twice without being
            // removed first.
            Boats.Add(transport.TransportId, spawnedBoat);

            return spawnedBoat;
        }
        
        public MainCarController SpawnCarInPosition(MapTransportController transport, Vector3 position, Vector3 rotation)
        {
            var spawnedCar = PlaceCar(transport.TransportTemplate.PrefabName);
            // Cars use a fixed 0.1 unit lift instead of a collider-based one.
            var spawnOffset = new Vector3(0, 0.1f, 0);

            spawnedCar.gameObject.transform.position = position + spawnOffset;
           
            spawnedCar.gameObject.transform.localEulerAngles = rotation;

            var carModel = transport.GetSaveModel() as GlobalCarSaveModel;
            if (carModel != null && carModel.CustomSaveModel != null)
            {
                spawnedCar.SetModel(carModel.CustomSaveModel);
            }
            else
            {
                // A car without a saved custom model is built from the template's defaults.
                spawnedCar.Initialize(transport.TransportTemplate);
            }

            Cars.Add(transport.TransportId, spawnedCar);

            return spawnedCar;
        }

        private MainCarController PlaceCar(string carPrefabName)
        {
            var boat = AssetResourcesManager.InstantiateFromReference(carPrefabName, null, false);

            return boat.GetComponent<MainCarController>();
        }

        private BoatController PlaceBoat(string boatPrefabName)
        {
            var boat = AssetResourcesManager.InstantiateFromReference(boatPrefabName, null, false);

            return boat.GetComponent<BoatController>();
        }

        public void RespawnCar(Vector3 position, Vector3 rotation)
        {
            // Nothing moves while the player's interaction controller has a car controller set.
            if (GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player.WorldInteractionController.CarController != null)
            {
                return;
            }
            
            // The loop breaks after the first entry, so only the first car in enumeration order is
            // moved. With no cars, nothing happens.
            foreach (var car in Cars)
            {
                car.Value.CachedTransform.position = position;
                car.Value.CachedTransform.localEulerAngles = rotation;
                break;
            }
        }

        public void EnterTransport(string transportId)
        {
            if (Boats.ContainsKey(transportId))
            {
                Boats[transportId].PlayerEnter();
                return;
            }
            if (Cars.ContainsKey(transportId))
            {
                return;
            }
        }
    }
}
