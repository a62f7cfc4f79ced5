/*
 * Car save data layered on the component save model: the base fields plus gas level and body
 * condition, written as numbers.
 */
using Tools.WorkWithFiles;

namespace Models.SaveModels
{
    public class CarSaveModel : NewSaveSystem.BaseComponentsSaveModel
    {
        public static string StringName = "car_save_model";
        public float GasLevel;
        public float BodyCondition;
        public Models.SaveModels.InventoryBaseListSaveModel InventoryList;

        public CarSaveModel()
        {
            // Sets the type that the base serializer writes as "main_component_type".
            MainComponentType = StringName;
        }

        public CarSaveModel(JSONObject jsonObject) : base(jsonObject)
        {
            // Both fields must exist in the JSON. The base constructor has already read the type,
            // template and components by this point.
            BodyCondition = jsonObject["BodyCondition"].n;
            GasLevel = jsonObject["GasLevel"].n;
        }

        public override JSONObject GetSerializedJson()
        {
            var baseJsonObject = base.GetSerializedJson();
            // Added to the same object the base returned, after its fields.
            baseJsonObject.AddField("GasLevel", GasLevel);
            baseJsonObject.AddField("BodyCondition", BodyCondition);
            return baseJsonObject;
        }
    }
}
