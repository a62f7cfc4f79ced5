/*
 * Saves per-key price coefficients as flat fields placed directly in the component object, not
 * under a wrapper key. For example, a dictionary holding "a" mapped to 1.5 is written as the field
 * a with value 1.5, and restoring turns each field of the object back into a dictionary entry.
 */
using System.Collections.Generic;
using Tools.WorkWithFiles;

namespace Models.SaveModels.NewSaveSystem.StaticEnviroment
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
            // A null componentJson leaves SavedPriceCoefficients unchanged, and it is null on a
            // fresh instance.
            if (componentJson != null)
            {
                SavedPriceCoefficients = MyJsonHelper.ConvertToDictStringFloat(componentJson);
            }
        }

        public override JSONObject GetSerializedJson()
        {
            JSONObject compJson = base.GetSerializedJson();

            if (SavedPriceCoefficients != null)
            {
                foreach (KeyValuePair<string, float> pair in SavedPriceCoefficients)
                {
                    compJson.AddField(pair.Key, pair.Value);
                }
            }

            return compJson;
        }
    }
}
