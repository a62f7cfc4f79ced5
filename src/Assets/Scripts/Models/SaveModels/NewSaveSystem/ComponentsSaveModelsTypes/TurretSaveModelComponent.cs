/*
 * Saves a turret's four targeting flags, its upgrade level and its ammo inventory. The flags and
 * the level are flat fields restored with fallbacks of false and 0, and the ammo inventory is a
 * nested object under AmmoInventory. The JSON keys are spelled exactly like the C# field names but
 * are separate strings, so renaming a field must leave its key unchanged or old saves will read
 * back as the fallbacks.
 */
using Tools.WorkWithFiles;

namespace Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes
{
	public class TurretSaveModelComponent : ComponentOfSaveModel
	{
		public static string StringName = "turret_data";

		public bool KillAnimalProperty;
		public bool KillPredatorAnimalProperty;
		public bool KillHumanoidProperty;
		public bool KillEnemyHumanoidProperty;
		public int CurrentUpgradeLevel;

		public InventorySaveModel AmmoInventorySaveModel;

		public TurretSaveModelComponent()
		{
			ComponentType = StringName;
		}

		public override void RestoreFromJson(JSONObject componentJson)
		{
			KillAnimalProperty = MyJsonHelper.GetBoolField(componentJson, "KillAnimalProperty", false);
			KillPredatorAnimalProperty = MyJsonHelper.GetBoolField(componentJson, "KillPredatorAnimalProperty", false);
			KillHumanoidProperty = MyJsonHelper.GetBoolField(componentJson, "KillHumanoidProperty", false);
			KillEnemyHumanoidProperty = MyJsonHelper.GetBoolField(componentJson, "KillEnemyHumanoidProperty", false);
			// A new InventorySaveModel is created on each restore from the nested AmmoInventory
			// object.
			AmmoInventorySaveModel = new InventorySaveModel(componentJson["AmmoInventory"]);
			CurrentUpgradeLevel = MyJsonHelper.GetIntField(componentJson, "CurrentUpgradeLevel", 0);
		}

		public override JSONObject GetSerializedJson()
		{
			JSONObject jsonObject = new JSONObject();
			jsonObject.AddField("KillAnimalProperty", KillAnimalProperty);
			jsonObject.AddField("KillPredatorAnimalProperty", KillPredatorAnimalProperty);
			jsonObject.AddField("KillHumanoidProperty", KillHumanoidProperty);
			jsonObject.AddField("KillEnemyHumanoidProperty", KillEnemyHumanoidProperty);
			// AmmoInventorySaveModel starts null, so it must be set or restored before this call.
			jsonObject.AddField("AmmoInventory", AmmoInventorySaveModel.GetSerializedJson());
			jsonObject.AddField("CurrentUpgradeLevel", CurrentUpgradeLevel);
			
			return jsonObject;
		}
	}
}
