/*
 * Snapshot of a pet that converts to and from JSON with matching keys: its template name, hunger
 * and energy values, state name, the time it was saved and an optional feeder slot.
 */
using System;
using Tools.WorkWithFiles;

namespace Models.SaveModels.Pet
{
    public class PetSaveModel
    {
        public string TemplateName;
        public DateTime SaveTime;
        public float Hunger;
        public float Energy;
        public string PetState;
        
        public InventorySlotSaveModel FeederSlotSaveModel;

        /// <summary>
        /// With no JSON the fields keep their defaults, giving an empty model to fill before
        /// GetSerializedJson. With JSON each field is read from it, and the feeder slot is read
        /// only when its key exists.
        /// </summary>
        public PetSaveModel(JSONObject saveJson = null)
        {
            if (saveJson != null)
            {
                TemplateName = MyJsonHelper.GetStringField(saveJson, "template_name", string.Empty);
                Hunger = MyJsonHelper.GetFloatField(saveJson, "hunger", 0);
                Energy = MyJsonHelper.GetFloatField(saveJson, "energy", 0);
                SaveTime = Convert.ToDateTime(MyJsonHelper.GetStringField(saveJson, "save_time", string.Empty));
                PetState = MyJsonHelper.GetStringField(saveJson, "pet_state", string.Empty);

                if (saveJson.HasField("feeder_slot"))
                {
                    FeederSlotSaveModel = new InventorySlotSaveModel(saveJson["feeder_slot"]);
                }
            }
        }

        public JSONObject GetSerializedJson()
        {
            JSONObject jsonObject = new JSONObject();
            jsonObject.AddField("template_name", TemplateName);
            jsonObject.AddField("hunger", Hunger);
            jsonObject.AddField("energy", Energy);
            // The save time uses round-trip "o" format, which the constructor parses back with
            // Convert.ToDateTime.
            jsonObject.AddField("save_time", SaveTime.ToString("o"));
            jsonObject.AddField("pet_state", PetState);
            // The feeder slot is left out when null, which matches the constructor's HasField
            // check.
            if (FeederSlotSaveModel != null)
            {
                jsonObject.AddField("feeder_slot", FeederSlotSaveModel.GetSerializedJson());
            }
            return jsonObject;
        }
    }
}
