/*
 * Boat variant of the global transport save model: it reports the type string boat and supplies
 * its BoatSaveModel as the custom part, returning null when none is set and always building a new
 * one on restore.
 */
using Assets.Scripts.Models.SaveModels.BoatsSaveModels;
using Assets.Scripts.Models.SaveModels.TechSaveModels;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.SaveModels.Transport
{
    public class GlobalBoatSaveModel : GlobalTransportSaveModel
    {
        public static string Type = "boat";
        public BoatSaveModel CustomSaveModel;

        public GlobalBoatSaveModel()
        {

        }

        protected override JSONObject GetCustomSaveModel()
        {
            return CustomSaveModel == null ? null : CustomSaveModel.GetSerializedJson();
        }

        protected override void RestoreCustomSaveModel(JSONObject saveData)
        {
            CustomSaveModel = new BoatSaveModel(saveData);
        }

        protected override string GetSaveModelType()
        {
            return Type;
        }
    }
}
