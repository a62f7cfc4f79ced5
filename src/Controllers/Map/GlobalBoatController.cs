/*
 * Models a boat on the global map as three parts: a gas tank, an engine fed by that tank, and a
 * body controller that is given this vehicle. The constructor wires the parts together and marks
 * the boat initialized. InitDefaults fills each part from default data. OnSetSaveModel restores
 * each part from a save and falls back to the stored DefaultInitData for any part that the save
 * leaves uninitialized. Each manual update advances only the engine, and OnGetSaveModel adds the
 * tank, engine and body models to the save.
 */
using Models.SaveModels.Transport;
using UnityEngine;

namespace Controllers.Map
{
    public class GlobalBoatController : GlobalVehicleController
    {
        public GlobalBoatController(World.GlobalWorldScripts.GlobalWorldController globalWorldController) : base(globalWorldController)
        {
            // The tank must exist before the engine, because the engine receives it in its
            // constructor.
            GasTank = new World.Technics.TransportCustomization.GasTankController();
            BoatEngine = new World.Boats.BoatEngine(GasTank);
            BodyController = new World.Technics.TransportCustomization.VehicleBodyController(this);
            Initialized = true;
        }

        public World.Boats.BoatEngine BoatEngine { get; private set; }
        public World.Technics.TransportCustomization.GasTankController GasTank { get; private set; }
        public World.Technics.TransportCustomization.VehicleBodyController BodyController { get; private set; }

        public bool Initialized { get; private set; }

        public override void InitDefaults(Models.Transport.TransportDefaultInitData defaultInitData)
        {
            GasTank.InitDefaults(defaultInitData);
            BoatEngine.InitDefaults(defaultInitData);
            BodyController.InitDefaults(defaultInitData);
        }

        protected override void OnManualUpdate(float deltaTime)
        {
            BoatEngine.ManualUpdate(deltaTime);
        }

        public bool CanDrive()
        {
            // Driving needs both a working engine and fuel; if either is missing, the boat cannot
            // drive.
            return BoatEngine.IsWorking && GasTank.HasFuel();
        }

        protected override void OnSetSaveModel(GlobalVehicleSaveModel saveModel)
        {
            GasTank.SetModel(saveModel);
            // DefaultInitData is whatever SetDefaultTemplate last stored. SetDefaultTemplate must
            // therefore be called before a save is restored, or this fallback uses whatever value
            // the property holds at that point.
            if (!GasTank.IsInitialized)
            {
                GasTank.InitDefaults(DefaultInitData);
            }

            BoatEngine.SetModel(saveModel);
            if (!BoatEngine.IsInitialized)
            {
                BoatEngine.InitDefaults(DefaultInitData);
            }
            
            BodyController.RestoreFromModel(saveModel);
            if (!BodyController.IsInitialized)
            {
                BodyController.InitDefaults((DefaultInitData));
            }
        }

        protected override void OnGetSaveModel(GlobalVehicleSaveModel saveModel)
        {
            saveModel.AddComponentOfSaveModel(GasTank.GetModel());
            saveModel.AddComponentOfSaveModel(BoatEngine.GetModel());
            saveModel.AddComponentOfSaveModel(BodyController.GetModel());
        }
    }
}
