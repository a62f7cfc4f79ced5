/*
 * Save component for a gas tank: a gasoline inventory slot and the fuel amount inside. The
 * constructor tags it with gas_tank_data as ComponentType, and RestoreFromJson fills the fields
 * from the same keys GetSerializedJson writes.
 */
using Assets.Scripts.Models.SaveModels.NewSaveSystem;
using DevionGames.InventorySystem;

namespace Assets.Scripts.Models.SaveModels.TechSaveModels
{
    public class GasTankSaveModelComponent : ComponentOfSaveModel
    {
        public static string StringName = "gas_tank_data";
        public InventorySlotSaveModel GasolineSlotSaveModel;
        public float GasAmountInside;

        public GasTankSaveModelComponent()
        {
            ComponentType = StringName;
        }

        public override JSONObject GetSerializedJson()
        {
            JSONObject json = new JSONObject();
            // GasolineSlotSaveModel must be set, either by code or by RestoreFromJson, before
            // saving.
            json.AddField("GasolineSlot", GasolineSlotSaveModel.GetSerializedJson());
            json.AddField("GasAmountInside", GasAmountInside);
            return json;
        }

        public override void RestoreFromJson(JSONObject componentJson)
        {
            GasolineSlotSaveModel = new InventorySlotSaveModel(componentJson["GasolineSlot"]);
            GasAmountInside = componentJson["GasAmountInside"].n;
        }


    }
}
