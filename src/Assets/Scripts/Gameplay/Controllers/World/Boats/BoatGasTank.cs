/*
 * Holds a boat's fuel state and hands fuel out one unit at a time. SetModel and GetModel copy
 * level, capacity and fuel to and from a save model.
 */
using Models.SaveModels.BoatsSaveModels;

namespace Controllers.World.Boats
{
    public class BoatGasTank
    {
        public int GasTankLevel;
        public int MaxGasTankLevel;

        private bool _initialized;
        
        public BoatGasTank()
        {
            // A new tank starts with 45 of 50 units, at level 1 of 4.
            Capacity = 50;
            FuelAmount = 45;
            GasTankLevel = 1;
            MaxGasTankLevel = 4;
            
            _initialized = true;
        }

        public float Capacity { get; set; }
        
        public float FuelAmount { get; set; }

        public bool GetFuel()
        {
            if (!_initialized)return false;
            
            // Only whole units are taken: with 0.5 left the call returns false and the amount
            // stays 0.5.
            if (FuelAmount >= 1)
            {
                FuelAmount--;
                return true;
            }

            return false;
        }
        
        #region Save\Load

        public void SetModel(BoatGasTankSaveModel boatGasTankSaveModel)
        {
            // MaxGasTankLevel is not in the save model, so it keeps its constructor value of 4.
            GasTankLevel = boatGasTankSaveModel.GasTankLevel;
            Capacity = boatGasTankSaveModel.Capacity;
            FuelAmount = boatGasTankSaveModel.FuelAmount;
        }
        
        public BoatGasTankSaveModel GetModel()
        {
            BoatGasTankSaveModel boatGasTankSaveModel = new BoatGasTankSaveModel
            {
                GasTankLevel = GasTankLevel,
                Capacity = Capacity,
                FuelAmount = FuelAmount
            };
            return boatGasTankSaveModel;
        }
        
        #endregion
    }
}
