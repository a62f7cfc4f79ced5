/*
 * Placer save data for living spawn objects: the base name, empty flag and position, plus a Health
 * value added to the base JSON under the key Health; without input, Health stays zero.
 */
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.SaveModels.SpawnZone
{
    public class LifeFormPlacerSaveModel : PlacerBaseSaveModel
    {
        public float Health;

        public LifeFormPlacerSaveModel(JSONObject saveData = null) : base(saveData)
        {
            if (saveData != null)
            {
                Health = saveData.GetFloatField("Health");
            }
        }

        public override JSONObject GetSerializedJson()
        {
            JSONObject jsonObject = base.GetSerializedJson();
            jsonObject.AddField("Health", Health);
            return jsonObject;
        }
    }
}
