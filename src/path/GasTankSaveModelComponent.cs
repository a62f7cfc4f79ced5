/*
 * Saves a gas tank's gasoline slot and the gas amount inside it as a save-model component.
 * GetSerializedJson and RestoreFromJson share the "GasolineSlot" and "GasAmountInside" keys. The
 * slot model must be set before serializing.
 */
using Models.SaveModels.NewSaveSystem;
using UnityEngine;

namespace Models.SaveModels.TechSaveModels
{
    public class GasTankSaveModelComponent: ComponentOfSaveModel
    {
        /// <summary>
        /// The constructor copies this into ComponentType to label the component's kind.
        /// </summary>
        public static string StringName = "gas_tank_data";

        #region Fields
        public InventorySlotSaveModel GasolineSlotSaveModel;
        public float GasAmountInside;
        #endregion

        #region Constructors
        public GasTankSaveModelComponent()
        {
            ComponentType = StringName;
        }
        #endregion

        public override JSONObject GetSerializedJson()
        {
            var json = new JSONObject();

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
