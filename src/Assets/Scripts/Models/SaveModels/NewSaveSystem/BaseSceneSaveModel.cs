/*
 * Contract for scene save models: a type tag plus JSON write and read; the models shown write a
 * type-and-data envelope, and their Deserialize takes only the inner data object.
 */
namespace Models.SaveModels.NewSaveSystem {
    public abstract class BaseSceneSaveModel {
        public abstract SaveModelType SaveModelType { get; protected set; }

        public abstract JSONObject SerializeToJson();

        public abstract void Deserialize(JSONObject json);

    }
}
