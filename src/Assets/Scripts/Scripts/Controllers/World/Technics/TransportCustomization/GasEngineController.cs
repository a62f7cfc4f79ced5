/*
 * Models a vehicle's gasoline engine made of three wearable parts: oil, belts and spark plugs. The
 * engine takes fuel one cell at a time from the GasTankController passed to its constructor. The
 * part slots are created by InitDefaults or RestoreFromModel, so one of them must run before the
 * parts are read. On each driving tick, RecalculateCondition wears the parts and burns
 * CurrentFuelAmount, refilling it from the tank or switching off when the tank is empty.
 */
using Controllers.InventoryData;
using Controllers.World.Base;
using Models;
using Models.SaveModels;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.TechSaveModels;
using Models.Transport;
using System;

namespace Controllers.World.Technics.TransportCustomization
{
    public class GasEngineController
    {
        public bool IsInitialized { get; private set; }
        
        public TechPartController OilPlacer;
        public TechPartController BeltPlacer;
        public TechPartController SparkPlugsPlacer;

        /// <summary>
        /// Raised after a successful TurnOn and after every TurnOff, including a TurnOff while
        /// already stopped.
        /// </summary>
        public Action OnStateChangedAction;
        
        /// <summary>
        /// Fuel units left from the current tank cell; each cell taken from the tank adds 1.
        /// </summary>
        public float CurrentFuelAmount {get; private set; }
        
        public bool IsWorking { get; private set; }
        
        private GasTankController _gasTank;

        public GasEngineController(GasTankController gasTank)
        {
            _gasTank = gasTank;
            // The second argument is each part's wear per kph per second, so oil wears fastest: at
            // 60 kph for 1 second oil loses 0.3 condition, belts 0.24 and plugs 0.18.
            OilPlacer = new TechPartController("ui-car_part-oil", 0.005f);
            BeltPlacer = new TechPartController("ui-car_part-belts", 0.004f);
            SparkPlugsPlacer = new TechPartController("ui-car_part-spark_plugs", 0.003f);
        }

        public void InitDefaults(TransportDefaultInitData defaultData)
        {
            OilPlacer.InitDefault(defaultData.EngineOilItemHolderSaveModel);
            BeltPlacer.InitDefault(defaultData.EngineBeltsItemHolderSaveModel);
            SparkPlugsPlacer.InitDefault(defaultData.EngineSparkPlugsItemHolderSaveModel);
            IsInitialized = true;
        }

        public void RecalculateCondition(float speedKph, float deltaTime)
        {
            // Nothing wears or burns at zero or negative speed; IsWorking is not checked here.
            if (speedKph>0)
            {
                OilPlacer.RecalculateCondition(speedKph, deltaTime);
                BeltPlacer.RecalculateCondition(speedKph, deltaTime);
                SparkPlugsPlacer.RecalculateCondition(speedKph, deltaTime);
                CalculateFuelConsumption(speedKph,deltaTime);
            }
        }

        public void TurnOn()
        {
            // CheckOrGetFuel runs first, so a cell may be drawn into CurrentFuelAmount even when a
            // worn or missing part then blocks the start; that fuel stays for the next attempt.
            if (CheckOrGetFuel() && CanStart())
            {
                IsWorking = true;
                OnStateChangedAction?.Invoke();
            }
        }

        public void TurnOff()
        {
            IsWorking = false;
            OnStateChangedAction?.Invoke();
        }

        private void CalculateFuelConsumption(float speedKph, float deltaTime)
        {
            // At 60 kph and a 0.02 second tick this burns 0.12, so one cell runs out on the ninth
            // tick.
            CurrentFuelAmount -= speedKph*deltaTime* 0.1f;
            if (CurrentFuelAmount <= 0)
            {
                var hasFuel= CheckOrGetFuel();
                if (!hasFuel)
                {
                    TurnOff();
                }
            }
        }

        private bool CheckOrGetFuel()
        {
            if (CurrentFuelAmount <= 0)
            {
                var removeResult = _gasTank.RemoveFuel();
                if (removeResult)
                {
                    // Adds to the possibly negative remainder, so -0.04 left after the last burn
                    // becomes 0.96.
                    CurrentFuelAmount += 1f;
                    return true;
                }

                return false;
            }

            return true;
        }

        private bool CanStart()
        {
           return CurrentFuelAmount > 0 && OilPlacer.IsWorking() && SparkPlugsPlacer.IsWorking() && BeltPlacer.IsWorking();
        }

        public ComponentOfSaveModel GetModel()
        {
            // Only the three part slots are written; CurrentFuelAmount and IsWorking are not
            // stored in the model.
            var model = new GasEngineSaveModelComponent();
            model.OilItemSlotSaveModel = OilPlacer.TechPartSlot.GetModel();
            model.BeltItemSlotSaveModel = BeltPlacer.TechPartSlot.GetModel();
            model.SparkPlugsItemSlotSaveModel = SparkPlugsPlacer.TechPartSlot.GetModel();
            return model;
        }

        public void RestoreFromModel(BaseComponentsSaveModel saveModel)
        {
            var data = saveModel.GetComponentByType(GasEngineSaveModelComponent.StringName);

            // When no engine component is saved, the slots are left as they were and IsInitialized
            // keeps its value.
            if (data != null)
            {
                var engine = data as GasEngineSaveModelComponent;
                OilPlacer.SetModel(engine.OilItemSlotSaveModel);
                BeltPlacer.SetModel(engine.BeltItemSlotSaveModel);
                SparkPlugsPlacer.SetModel(engine.SparkPlugsItemSlotSaveModel);
                IsInitialized = true;
            }
        }

        /// <summary>
        /// Unsubscribes each part from its slot's change event, so the slots must already exist.
        /// </summary>
        public void ClearOnDestroy()
        {
            OilPlacer.ClearOnDestroy();
            BeltPlacer.ClearOnDestroy();
            SparkPlugsPlacer.ClearOnDestroy();
        }
    }
}
