/*
 * Stores a boat gas tank's level, capacity and fuel amount as a flat JSON object. The JSON
 * constructor and GetSerializedJson use the same three keys, so a rename must change both.
 */
using Random = System.Random;

namespace Models.SaveModels.BoatsSaveModels
{
    public class BoatGasTankSaveModel
    {
        #region Fields
        public int GasTankLevel;
        public float Capacity;
        public float FuelAmount;
        #endregion

        #region Constructors

        public BoatGasTankSaveModel(JSONObject jsonObject)
        {
            // The level is written as a JSON number, and on load it is truncated back to an int.
            GasTankLevel = (int) jsonObject["GasTankLevel"].n;
            Capacity = jsonObject["Capacity"].n;
            FuelAmount = jsonObject["FuelAmount"].n;
        }

        public BoatGasTankSaveModel()
        {
        }
        #endregion

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("GasTankLevel", GasTankLevel);
            json.AddField("Capacity", Capacity);
            json.AddField("FuelAmount", FuelAmount);
            return json;
        }
    }
}
