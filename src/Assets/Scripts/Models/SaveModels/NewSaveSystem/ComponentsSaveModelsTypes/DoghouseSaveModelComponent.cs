/*
 * Saves and restores the pet kept in a doghouse as a nested object under current_pet_data. The key
 * is optional both ways: a null pet writes an empty object, and a missing key leaves
 * CurrentPetSaveModel as it was, which is null on a fresh instance.
 */
using Models.SaveModels.Pet;
using Tools.WorkWithFiles;

namespace Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes
{
  public class DoghouseSaveModelComponent : ComponentOfSaveModel
  {
    public static string StringName = "doghouse_data";

    public PetSaveModel CurrentPetSaveModel;

    public DoghouseSaveModelComponent()
    {
      ComponentType = StringName;
    }

    public override void RestoreFromJson(JSONObject componentJson)
    {
      if (componentJson.HasField("current_pet_data"))
        CurrentPetSaveModel = new PetSaveModel(componentJson["current_pet_data"]);
    }

    public override JSONObject GetSerializedJson()
    {
      JSONObject dogHouseSavedJson = new JSONObject();

      if (CurrentPetSaveModel != null)
        dogHouseSavedJson.AddField("current_pet_data", CurrentPetSaveModel.GetSerializedJson());
      
      return dogHouseSavedJson;
    }
  }
}
