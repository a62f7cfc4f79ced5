/*
 * Saves a market's price coefficients as a flat JSON object whose keys are the dictionary keys and
 * whose values are the floats, so the component body itself is the dictionary.
 */
using System.Collections.Generic;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.SaveModels.NewSaveSystem.StaticEnviroment
{
    public class MarketSaveModelComponent : ComponentOfSaveModel
    {
        public static string StringName = "market_save_model";
        public MarketSaveModelComponent()
        {
            ComponentType = StringName;
        }

        public Dictionary<string, float> SavedPriceCoefficients;

        public override void RestoreFromJson(JSONObject componentJson)
        {
            if (componentJson != null)
                SavedPriceCoefficients = MyJsonHelper.ConvertToDictStringFloat(componentJson);
        }

        public override JSONObject GetSerializedJson()
        {
            var jsonCoef = base.GetSerializedJson();

            // A null dictionary, as left by a null body on restore, saves as an empty object. For
            // example, a dictionary holding a = 1.5 saves as a body with one field, a set to 1.5.
            if (SavedPriceCoefficients == null) return jsonCoef;
            
            foreach (var valuePair in SavedPriceCoefficients)
            {
                jsonCoef.AddField(valuePair.Key,valuePair.Value);
            }

            return jsonCoef;
        }
    }
}
