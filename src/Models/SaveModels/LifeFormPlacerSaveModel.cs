/*
 * Extends the base placer save data with a health value, which is read and written alongside the
 * base fields.
 */
using Tools.WorkWithFiles;

namespace Models.SaveModels.SpawnZone
{
    public class LifeFormPlacerSaveModel : PlacerBaseSaveModel
    {
        public float Health;

        public LifeFormPlacerSaveModel(JSONObject saveData = null) : base(saveData)
        {
            // With no save data, Health stays at 0, just as the base class leaves its own fields
            // at their defaults.
            if (saveData != null)
            {
                Health = MyJsonHelper.GetFloatField(saveData, "Health");
            }
        }

        public override JSONObject GetSerializedJson()
        {
            var result = base.GetSerializedJson();
            result.AddField("Health", Health);
            return result;
        }
    }
}
