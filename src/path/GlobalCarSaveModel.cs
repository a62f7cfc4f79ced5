/*
 * Car variant of the transport save record: its "car" tag lets the base factory build this class
 * on load, and car-specific data round-trips through a nested CarSaveModel.
 */
namespace Models.SaveModels.Transport
{
    public class GlobalCarSaveModel : GlobalTransportSaveModel
    {
        public static string Type = "car";

        public CarSaveModel CustomSaveModel;

        protected override JSONObject GetCustomSaveModel()
        {
            return CustomSaveModel == null ? null : CustomSaveModel.GetSerializedJson();
        }

        protected override void RestoreCustomSaveModel(JSONObject saveData)
        {
            CustomSaveModel = new CarSaveModel(saveData);
        }

        protected override string GetSaveModelType()
        {
            return Type;
        }
    }
}
