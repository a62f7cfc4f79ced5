/*
 * Base for component records: ComponentType names the record for the factory, and the default JSON
 * methods read nothing and write an empty object.
 */
namespace Assets.Scripts.Models.SaveModels.NewSaveSystem
{
    public class ComponentOfSaveModel
    {
        public string ComponentType { get; protected set; }

        public ComponentOfSaveModel()
        {
            
        }

        public virtual void RestoreFromJson(JSONObject componentJson)
        {
        }

        public virtual JSONObject GetSerializedJson()
        {
            return new JSONObject();
        }
    }
}
