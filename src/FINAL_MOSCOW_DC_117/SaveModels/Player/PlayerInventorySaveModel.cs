/*
 * Holds the player's bag, quick-slot and equipment inventory save models, and converts them to and
 * from one JSON object with each model under its own field.
 */
namespace Models.SaveModels.Player
{
    public class PlayerInventorySaveModel
    {
        public InventorySaveModel BagInventorySaveModel;
        public InventorySaveModel QuickSlotsInventorySaveModel;
        public InventorySaveModel EquipmentInventorySaveModel;

        public PlayerInventorySaveModel() { }

        public PlayerInventorySaveModel(JSONObject jsonObj)
        {
            // A null object returns early, which leaves all three inventory models null.
            if (jsonObj == null)
            {
                return;
            }

            BagInventorySaveModel = new InventorySaveModel(jsonObj["BagInventorySaveModel"]);
            QuickSlotsInventorySaveModel = new InventorySaveModel(jsonObj["QuickSlotsInventorySaveModel"]);
            EquipmentInventorySaveModel = new InventorySaveModel(jsonObj["EquipmentInventorySaveModel"]);
        }

        public JSONObject GetSerializedJson()
        {
            JSONObject compJson = new JSONObject();
            // These field names must match the keys read in the constructor, so that a serialized
            // object loads back into the same three slots.
            compJson.AddField("BagInventorySaveModel", BagInventorySaveModel.GetSerializedJson());
            compJson.AddField("QuickSlotsInventorySaveModel", QuickSlotsInventorySaveModel.GetSerializedJson());
            compJson.AddField("EquipmentInventorySaveModel", EquipmentInventorySaveModel.GetSerializedJson());
            return compJson;
        }
    }
}
