/*
 * Boat variant of the transport save record: it tags its JSON with "boat" and keeps boat-specific
 * data in a nested BoatSaveModel, writing null when none is set.
 */
using Models.SaveModels.BoatsSaveModels;

namespace Models.SaveModels.Transport
{
    public class GlobalBoatSaveModel : GlobalTransportSaveModel
    {
        public static string Type = "boat";

        public BoatSaveModel CustomSaveModel;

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
