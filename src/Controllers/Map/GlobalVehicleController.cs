/*
 * Base for vehicles on the global map. It adds a vehicle template, a spawn tag and default init
 * data to the map object. A vehicle is set up either fresh through SetData or from a
 * GlobalVehicleSaveModel through SetSaveModel. GetSaveModel writes the scene name, local pose,
 * template and tag, then lets the subclass hook append its part models. Subclasses fill in
 * InitDefaults, OnSetSaveModel and OnGetSaveModel.
 */
using Controllers.Characters.PlayerControllers;
using Models.SaveModels.Transport;
using Models.Transport;
using UnityEngine;

namespace Controllers.Map
{
    public class GlobalVehicleController : GlobalObjectController
    {
        public GlobalVehicleController(World.GlobalWorldScripts.GlobalWorldController globalWorldController) : base(globalWorldController)
        {
        }

        public VehicleTemplate VehicleTemplate { get; private set; }
        
        public TransportDefaultInitData DefaultInitData { get; protected set; }
        
        public string SpawnTag { get; protected set; }

        public void SetDefaultTemplate(TransportDefaultInitData defaultInitData)
        {
            DefaultInitData = defaultInitData;
        }

        public virtual void InitDefaults(TransportDefaultInitData defaultInitData)
        {
         
        }
        
        //или создание новой модели
        public void SetData(GlobalMapPlace globalMapPlace, Vector3 position, VehicleTemplate vehicleTemplate, string spawnTag)
        {
            CurrentPlaceOnGlobalMap = globalMapPlace;
            // SetData stores the position directly and leaves the rotation untouched, so
            // LocalRotation keeps its previous value, which is zero on a new object.
            LocalPosition = position;
            GlobalPosition = CurrentPlaceOnGlobalMap.LocalToGlobalPosition(position);
            VehicleTemplate = vehicleTemplate;
            SpawnTag = spawnTag;
        }
        
        public void SetSaveModel(GlobalVehicleSaveModel saveModel)
        {
            VehicleTemplate = saveModel.VehicleTemplate;
            SpawnTag = saveModel.SpawnTag;
            // The place must be resolved before UpdateLocalPosition, which maps the position
            // through it. The key is the scene name that GetSaveModel stored.
            CurrentPlaceOnGlobalMap = _globalWorldController.GlobalMapPlaceManager.GetMapPlaceBySceneName(saveModel.CurrentScene);
            UpdateLocalPosition(saveModel.Position, saveModel.Rotation);
            // The hook runs last, after the template, tag and pose are restored, so subclasses can
            // use VehicleTemplate for their fallbacks.
            OnSetSaveModel(saveModel);
        }

        protected virtual void OnSetSaveModel(GlobalVehicleSaveModel saveModel)
        {
            
        }

        public GlobalVehicleSaveModel GetSaveModel()
        {
            GlobalVehicleSaveModel saveModel = new GlobalVehicleSaveModel();
            // Position and rotation are saved in local scene coordinates; on load, the global
            // position is rebuilt from the place.
            saveModel.CurrentScene = CurrentPlaceOnGlobalMap.PlaceData.SceneName;
            saveModel.Position = LocalPosition;
            saveModel.Rotation = LocalRotation;
            saveModel.VehicleTemplate = VehicleTemplate;
            saveModel.SpawnTag = SpawnTag;
            
            OnGetSaveModel(saveModel);

            return saveModel;
        }

        protected virtual void OnGetSaveModel(GlobalVehicleSaveModel saveModel)
        {
            
        }
    }
}
