/*
 * Models a boat engine's fuel, power and wear, drawing fuel from a gas tank one unit at a time.
 * TurnOn and TurnOff start and stop it and raise OnStateChangedAction. While the engine is
 * running, ManualUpdate burns fuel, moves power toward the accelerator, and wears the condition
 * down, turning the engine off when fuel or condition runs out. Condition is raised with metal
 * fragments in the repair slot, and state is stored through GetModel and SetModel.
 */
using System;
using Controllers.World.Base;
using Controllers.World.Technics.TransportCustomization;
using Controllers.InventoryData;
using Models.SaveModels.BoatsSaveModels;
using Models.SaveModels.NewSaveSystem;
using Models.Transport;
using UI.UiHelpScripts;
using UnityEngine;

namespace Controllers.World.Boats
{
    public class BoatEngine
    {
        public Action OnStateChangedAction;

        private GasTankController _gasTank;

        /// <summary>
        /// Serves as both the condition loss per second of running and the base fuel rate. From the
        /// constructor's 80 condition, the engine lasts 80 / 0.05 = 1600 seconds of running.
        /// </summary>
        private const float WEAROUT_PER_SEC = 0.05f;
        private float _acceleratorPosition;
        private float _fuelConsumption;
        private bool _initialized;

        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Starts with no fuel and 80 condition. IsInitialized stays false until InitDefaults or
        /// SetModel runs.
        /// </summary>
        public BoatEngine(GasTankController gasTank)
        {
            _gasTank = gasTank;
            EngineFuelAmount = 0;
            _fuelConsumption = WEAROUT_PER_SEC;
            EngineCondition = 80;

            RepairPartsSlot = new ItemHolderSlot(null);

            _initialized = true;
        }

        public ItemHolderSlot RepairPartsSlot { get; protected set; }

        public float EngineCondition { get; private set; }
        public float EngineFuelAmount { get; private set; }
        public float WorkPower { get; private set; }
        public bool IsWorking { get; private set; }

        public void InitDefaults(TransportDefaultInitData defaultInitData)
        {
            EngineFuelAmount = 1f;
            EngineCondition = 80f;

            RepairPartsSlot = new ItemHolderSlot(null);

            IsInitialized = true;
        }

        /// <summary>
        /// Refuses to start when condition is zero or when no fuel can be found, and in those cases
        /// raises no state event.
        /// </summary>
        public void TurnOn()
        {
            if (EngineCondition <= 0)
            {
                return;
            }

            if (!CheckOrGetFuel())
            {
                return;
            }


            IsWorking = true;
            if (OnStateChangedAction != null)
            {
                OnStateChangedAction();
            }
        }

        /// <summary>
        /// Clears the accelerator and power as well, so the next start ramps up from zero.
        /// </summary>
        public void TurnOff()
        {
            IsWorking = false;
            SetAcceleratorPosition(0);
            WorkPower = 0;
            if (OnStateChangedAction != null)
            {
                OnStateChangedAction();
            }
        }

        /// <summary>
        /// Fuel is burned at the previous frame's WorkPower before power is recalculated. Wear
        /// applies only while the engine runs.
        /// </summary>
        public void ManualUpdate(float deltaTime)
        {
            if (_initialized)
            {
                if (!IsWorking)
                {
                    return;
                }

                ProcessFuelConsumption(deltaTime);

                CalculateAndApplyEnginePower(deltaTime);

                ProcessEngineConditionCheck(deltaTime);
            }
        }

        public void SetAcceleratorPosition(float accelPos)
        {
            _acceleratorPosition = accelPos;
        }

        /// <summary>
        /// Each metal fragment restores one condition point, up to 100. For example, at 72.4
        /// condition the engine needs 28; with 30 fragments it uses 28 and sets condition to 100.
        /// With 20 fragments it gains 20, reaching 92.4, and the slot is emptied.
        /// </summary>
        public void Repair()
        {
            if (RepairPartsSlot.HasItemAmount("metal_fragment") > 0)
            {
                int needToRepair = 100 - Mathf.FloorToInt(EngineCondition);
                if (needToRepair < RepairPartsSlot.PlacedItem.Amount)
                {
                    RepairPartsSlot.RemoveItems(needToRepair);
                    EngineCondition = 100;
                }
                else
                {
                    EngineCondition += RepairPartsSlot.PlacedItem.Amount;
                    RepairPartsSlot.SetItem(ItemHolder.ItemHolderNull);
                }
            }
        }

        /// <summary>
        /// Fuel is one unit drawn from the tank, and the engine takes a new unit only when its own
        /// fuel has run out.
        /// </summary>
        private bool CheckOrGetFuel()
        {
            if (EngineFuelAmount <= 0)
            {
                bool fuelFoundInTank = _gasTank.RemoveFuel();
                if (fuelFoundInTank)
                {
                    EngineFuelAmount += 1f;
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// In a frame that refuels, no fuel is burned. At full power a unit lasts 1 / 0.05 = 20
        /// seconds. The amount can dip slightly below zero before the next refill.
        /// </summary>
        private void ProcessFuelConsumption(float deltaTime)
        {
            if (EngineFuelAmount <= 0)
            {
                bool fuelFoundInTank = CheckOrGetFuel();
                if (!fuelFoundInTank)
                {
                    TurnOff();
                }
            }
            else
            {
                EngineFuelAmount -= deltaTime * _fuelConsumption * WorkPower;
            }
        }

        private void CalculateAndApplyEnginePower(float deltaTime)
        {
            // The absolute value makes negative accelerator positions give the same target power
            // as positive ones.
            WorkPower = GameHelper.LeadFloatToFloat(WorkPower, Mathf.Abs(_acceleratorPosition), deltaTime, 1f);
        }

        private void ProcessEngineConditionCheck(float deltaTime)
        {
            EngineCondition -= deltaTime * WEAROUT_PER_SEC;
            if (EngineCondition < 0)
            {
                EngineCondition = 0;
                TurnOff();
            }
        }

        #region Save_System

        /// <summary>
        /// Restores the slot, condition and fuel only when the save has an engine component;
        /// otherwise the current values are kept.
        /// </summary>
        public void SetModel(BaseComponentsSaveModel saveModelComponents)
        {
            ComponentOfSaveModel componentModel = saveModelComponents.GetComponentByType(BoatEngineSaveModel.StringName);
            if (componentModel != null)
            {
                BoatEngineSaveModel saveModel = componentModel as BoatEngineSaveModel;
                RepairPartsSlot = new ItemHolderSlot(saveModel.RepairSlotSaveModel);
                EngineCondition = saveModel.EngineCondition;
                EngineFuelAmount = saveModel.EngineFuelAmount;
                IsInitialized = true;
            }
        }

        public BoatEngineSaveModel GetModel()
        {
            BoatEngineSaveModel saveModel = new BoatEngineSaveModel();
            saveModel.RepairSlotSaveModel = RepairPartsSlot.GetModel();
            saveModel.EngineCondition = EngineCondition;
            saveModel.EngineFuelAmount = EngineFuelAmount;
            return saveModel;
        }

        #endregion
    }
}
