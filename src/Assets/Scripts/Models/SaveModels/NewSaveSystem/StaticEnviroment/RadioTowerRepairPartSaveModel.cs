/*
 * Holds one radio tower part's condition and its inventory, saved as current_condition and as a
 * nested inventory_data object.
 */
using Tools.WorkWithFiles;

namespace Models.SaveModels.NewSaveSystem.StaticEnviroment
{
    public class RadioTowerPartSaveModel
    {
        public float CurrentCondition;
        public InventorySaveModel InventorySaveModel;

        /// <summary>
        /// Leaves InventorySaveModel null, so it must be assigned before GetSerializedJson is
        /// called.
        /// </summary>
        public RadioTowerPartSaveModel() {}

        public RadioTowerPartSaveModel(JSONObject saveData)
        {
            CurrentCondition = MyJsonHelper.GetFloatField(saveData, "current_condition", 0);
            InventorySaveModel = new InventorySaveModel(saveData["inventory_data"]);
        }

        public JSONObject GetSerializedJson()
        {
            JSONObject jsonObject = new JSONObject();
            jsonObject.AddField("current_condition", CurrentCondition);
            jsonObject.AddField("inventory_data", InventorySaveModel.GetSerializedJson());
            return jsonObject;
        }
    }
}
