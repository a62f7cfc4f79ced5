/*
 * Groups a boat's engine, gas tank, repair slot and fuel slot save data into one JSON object, and
 * each part reads and writes its own section. Loading and GetSerializedJson use matching keys.
 */
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.SaveModels.BoatsSaveModels
{
    public class BoatSaveModel
    {
        #region Fields
        public BoatEngineSaveModel EngineSaveModel;
        public BoatGasTankSaveModel GasTankSaveModel;
        public InventorySlotSaveModel RepairSlot;
        public InventorySlotSaveModel FuelSlot;
        #endregion

        #region Constructors
        public BoatSaveModel(JSONObject jsonObject)
        {
            EngineSaveModel = new BoatEngineSaveModel();
            // The engine model is built empty and then filled through RestoreFromJson. The gas
            // tank, by contrast, is filled by its JSON constructor.
            EngineSaveModel.RestoreFromJson(jsonObject["EngineSaveModel"]);
            GasTankSaveModel = new BoatGasTankSaveModel(jsonObject["GasTankSaveModel"]);
            RepairSlot = new InventorySlotSaveModel(MyJsonHelper.GetJsonObjField(jsonObject, "RepairSlot"));
            FuelSlot = new InventorySlotSaveModel(MyJsonHelper.GetJsonObjField(jsonObject, "FuelSlot"));
        }

        /// <summary>
        /// Leaves all four parts null, so each must be assigned before GetSerializedJson
        /// dereferences it.
        /// </summary>
        public BoatSaveModel()
        {
        }
        #endregion

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();

            json.AddField("EngineSaveModel",    EngineSaveModel.GetSerializedJson());
            json.AddField("GasTankSaveModel",   GasTankSaveModel.GetSerializedJson());
            json.AddField("RepairSlot", RepairSlot.GetSerializedJson());
            json.AddField("FuelSlot", FuelSlot.GetSerializedJson());
            return json;
        }
    }
}
