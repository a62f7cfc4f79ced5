/*
 * Groups the player's bag, quick-slot and equipment inventories into one JSON object; each is
 * stored under a key named after its field and read back through InventorySaveModel.
 */
namespace Assets.Scripts.Models.SaveModels.Player
{
    public class PlayerInventorySaveModel
    {
        public InventorySaveModel BagInventorySaveModel;
        public InventorySaveModel QuickSlotsInventorySaveModel;
        public InventorySaveModel EquipmentInventorySaveModel;

        public PlayerInventorySaveModel()
        {
        }

        public PlayerInventorySaveModel(JSONObject jsonObj)
        {
            // A null object leaves all three inventories null, so GetSerializedJson cannot run on
            // such an instance until they are assigned.
            if (jsonObj == null) return;
            BagInventorySaveModel = new InventorySaveModel(jsonObj["BagInventorySaveModel"]);
            QuickSlotsInventorySaveModel = new InventorySaveModel(jsonObj["QuickSlotsInventorySaveModel"]);
            EquipmentInventorySaveModel = new InventorySaveModel(jsonObj["EquipmentInventorySaveModel"]);

        }

        /// <summary>
        /// Each inventory serializes itself, so all three fields must be non-null here.
        /// </summary>
        public JSONObject GetSerializedJson()
        {
            JSONObject jsonObject = new JSONObject();
            jsonObject.AddField("BagInventorySaveModel", BagInventorySaveModel.GetSerializedJson());
            jsonObject.AddField("QuickSlotsInventorySaveModel", QuickSlotsInventorySaveModel.GetSerializedJson());
            jsonObject.AddField("EquipmentInventorySaveModel", EquipmentInventorySaveModel.GetSerializedJson());
            return jsonObject;
        }

    }
}
