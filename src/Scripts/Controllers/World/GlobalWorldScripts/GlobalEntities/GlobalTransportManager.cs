/*
 * Owns the global map's vehicles: it creates them from the start game configuration, updates them
 * each tick, and saves and restores them. The configuration's vehicles section holds a spawn
 * scheme name and spawn_data entries keyed by spawn tag. If the scheme changed since the save, a
 * saved vehicle is kept only when bought by the player or when its tag is still in the new scheme.
 * Scheme entries with no saved vehicle are created fresh unless the save lists them as destroyed.
 * The template's vehicle type picks the car or boat controller, with car as the fallback.
 */
using System;
using System.Collections.Generic;
using Controllers.Map;
using Controllers.MainManagers;
using Models.SaveModels;
using Models.Transport;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Controllers.World.GlobalWorldScripts.GlobalEntities
{
    public class GlobalTransportManager
    {
        public Action<GlobalVehicleController> OnVehicleCreate;
        
        public List<GlobalVehicleController> Vehicles = new List<GlobalVehicleController>();

        private string _lastSpawnScheme;
        private GlobalWorldController _globalWorldController;

        public GlobalTransportManager(GlobalWorldController globalWorldController)
        {
            _globalWorldController = globalWorldController;
        }

        public void ManualUpdate(float deltaTime)
        {
            //Not foreach because Destroy can be invoked, and we will dot get an error
            for (int i = Vehicles.Count - 1; i >= 0; i--)
            {
                Vehicles[i].ManualUpdate(deltaTime);
            }
        }

        /// <summary>
        /// Stores the scheme the current vehicles came from, so the next restore can tell whether
        /// the configuration changed.
        /// </summary>
        public void AddSaveData(GlobalWorldSaveModel model)
        {
            model.LastVehiclesSpawnScheme = _lastSpawnScheme;
            model.TransportModels = new List<Models.SaveModels.Transport.GlobalVehicleSaveModel>();
            foreach (GlobalVehicleController vehicleController in Vehicles)
            {
                model.TransportModels.Add(vehicleController.GetSaveModel());
            }
        }

        //Restore from save and create new by template if needed
        public void RestoreFromSaveData(GlobalWorldSaveModel worldSaveModel)
        {
            //Restore data, which can be changed
            JSONObject startGameConfig = GetStartGameConfig();
            // Both lookups expect a vehicles section in the configuration; a missing spawn_scheme
            // reads as an empty string.
            JSONObject transportDefaultData = startGameConfig["vehicles"];
            string currentSpawnScheme = MyJsonHelper.GetStringField(transportDefaultData, "spawn_scheme", string.Empty);
            
            //Last spawn scheme is different than save, we need to copy some default data 
            Dictionary<string, VehicleSpawnData> defaultVehicles = null;
            // Same scheme: defaultVehicles stays null, so every saved vehicle is restored and
            // nothing new is created.
            if (currentSpawnScheme != worldSaveModel.LastVehiclesSpawnScheme)
            {
                defaultVehicles = new Dictionary<string, VehicleSpawnData>();
                
                Dictionary<string, JSONObject> spawnData = MyJsonHelper.ConvertToDictStringObject(transportDefaultData["spawn_data"]);
                foreach (var keyValuePair in spawnData)
                {
                    // NeedRestoreVehicles removes entries matched by a saved vehicle from this
                    // dictionary, so only unmatched ones remain for the creation step below.
                    defaultVehicles[keyValuePair.Key] = new VehicleSpawnData(keyValuePair.Key, keyValuePair.Value);
                }
            }
            
            foreach (var transportModel in worldSaveModel.TransportModels)
            {
                //Save has no vehicle model, so it is always should be set
                if (NeedRestoreVehicles(transportModel.SpawnTag, defaultVehicles))
                {
                    GlobalVehicleController vehicleController = null;

                    //Model type defines type of controller
                    if (transportModel.VehicleTemplate.VehicleType == VehicleType.Car)
                    {
                        vehicleController = new GlobalCarController(_globalWorldController);
                    }
                    else if (transportModel.VehicleTemplate.VehicleType == VehicleType.Boat)
                    {
                        vehicleController = new GlobalBoatController(_globalWorldController);
                    }
                    else
                    {
                        vehicleController = new GlobalCarController(_globalWorldController); 
                    }

                    // The default init is applied before SetSaveModel; its name must exist in
                    // TransportDefaultInits, or the dictionary lookup throws.
                    if (!string.IsNullOrEmpty(transportModel.VehicleTemplate.DefaultInitDataName))
                    {
                        TransportDefaultInitData defaultInitData = ModelsManager.ModelsData.TransportDefaultInits[transportModel.VehicleTemplate.DefaultInitDataName];
                        vehicleController.SetDefaultTemplate(defaultInitData);
                    }
                    
                    vehicleController.SetSaveModel(transportModel);
                    
                    AddNewVehicleToList(vehicleController);
                }
            }

            //We hold not spawned vehicles in spawn scheme data, all this vehicles should be restored as new
            if (defaultVehicles != null)
            {
                foreach (var vehicleSpawnData in defaultVehicles)
                {
                    //We need to know, is vehicle destroyed by player, in this case we don't restore is again
                    if (!worldSaveModel.DestroyedVehicles.Contains(vehicleSpawnData.Key))
                    {
                        CreateVehicleController(vehicleSpawnData.Value);
                    }
                }
            }

            // Recorded after the restore so the next save carries the current scheme.
            _lastSpawnScheme = currentSpawnScheme;
        }

        /// <summary>
        /// Fresh world: records the scheme and creates one vehicle per spawn_data entry, in
        /// enumeration order.
        /// </summary>
        public void CreateTransportByDefault()
        {
            List<VehicleSpawnData> defaultVehicles = new List<VehicleSpawnData>();
            JSONObject startGameConfig = GetStartGameConfig();
            JSONObject transportDefaultData = startGameConfig["vehicles"];
            
            _lastSpawnScheme = MyJsonHelper.GetStringField(transportDefaultData, "spawn_scheme", string.Empty);
            
            Dictionary<string, JSONObject> spawnData = MyJsonHelper.ConvertToDictStringObject(transportDefaultData["spawn_data"]);
            foreach (var keyValuePair in spawnData)
            {
                defaultVehicles.Add(new VehicleSpawnData(keyValuePair.Key, keyValuePair.Value));
            }

            foreach (var vehicleSpawnData in defaultVehicles)
            {
                CreateVehicleController(vehicleSpawnData);
            }
        }
        
        /// <summary>
        /// Places a new controller at the scene's map place and spawn position with the entry's
        /// template and tag, then applies the entry's default init as both template and initial
        /// values.
        /// </summary>
        private void CreateVehicleController(VehicleSpawnData spawnData)
        {
            GlobalVehicleController vehicleController;
            
            if (spawnData.VehicleTemplate.VehicleType == VehicleType.Car)
            {
                vehicleController = new GlobalCarController(_globalWorldController);
            }
            else if (spawnData.VehicleTemplate.VehicleType == VehicleType.Boat)
            {
                vehicleController = new GlobalBoatController(_globalWorldController);
            }
            else
            {
                vehicleController =  new GlobalCarController(_globalWorldController); 
            }

            GlobalMapPlace mapPlace = _globalWorldController.GlobalMapPlaceManager.GetMapPlaceBySceneName(spawnData.SceneName);
            
            vehicleController.SetData(mapPlace, spawnData.Position, spawnData.VehicleTemplate, spawnData.SpawnTag);
            
            vehicleController.SetDefaultTemplate(spawnData.DefaultInitData);
            vehicleController.InitDefaults(spawnData.DefaultInitData);
            
            AddNewVehicleToList(vehicleController);
        }

        private void AddNewVehicleToList(GlobalVehicleController vehicle)
        {
            Vehicles.Add(vehicle);
                    
            if (OnVehicleCreate != null)
            {
                OnVehicleCreate(vehicle);
            }
        }
        
        /// <summary>
        /// Parses the start game configuration anew on each call; restore and default creation both
        /// read its vehicles section.
        /// </summary>
        private JSONObject GetStartGameConfig()
        {
            ResourcesManager resManager = GameManager.Instance.DataManager.ResourcesManager;
            return new JSONObject(resManager.ReferencesManager.GetReference(GameReferences.ReferencesNames.StartGameConfiguration));
        }

        /// <summary>
        /// Returns whether a saved vehicle should be rebuilt. A matched tag is taken out of
        /// defaultVehicles, so it is not also created as a new vehicle. Example: a changed scheme
        /// with tags a and b and saved vehicles tagged a and c restores a, drops c and later
        /// creates b.
        /// </summary>
        private bool NeedRestoreVehicles(string spawnTag, Dictionary<string, VehicleSpawnData> defaultVehicles)
        {
            //Create from save anyway, nobody disapppeared, or BOUGHT_BY_PLAYER TAG FOUND
            if (defaultVehicles == null ||
                spawnTag == "bought_by_player")
            {
                return true;
            }
            
            //Save from previous version, something changed, need to recreate from default data without save data
            if (defaultVehicles.ContainsKey(spawnTag))
            {
                defaultVehicles.Remove(spawnTag);
                
                return true;
            }

            return false;
        }
    }
}
