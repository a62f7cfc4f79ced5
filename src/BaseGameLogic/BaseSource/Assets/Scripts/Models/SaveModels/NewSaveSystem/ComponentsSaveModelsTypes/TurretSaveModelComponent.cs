/*
 * Saves a turret's four target flags, its upgrade level and its ammo inventory. The flags and the
 * level are flat fields named like the members. The ammo inventory is nested under "AmmoInventory"
 * through InventorySaveModel.
 */
using UnityEngine;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes
{
    public class TurretSaveModelComponent : ComponentOfSaveModel
    {
        public static string StringName = "turret_data";

        /// <summary>
        /// Each Kill flag is saved and restored on its own, so any combination of the four comes
        /// back as stored.
        /// </summary>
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
            KillAnimalProperty = MyJsonHelper.GetBoolField(componentJson, "KillAnimalProperty");
            KillPredatorAnimalProperty = MyJsonHelper.GetBoolField(componentJson, "KillPredatorAnimalProperty");
            KillHumanoidProperty = MyJsonHelper.GetBoolField(componentJson, "KillHumanoidProperty");
            KillEnemyHumanoidProperty = MyJsonHelper.GetBoolField(componentJson, "KillEnemyHumanoidProperty");
            // Unlike the other fields, the key "AmmoInventory" differs from the member name. The
            // inventory is rebuilt without any check, so every restored turret has one ready for
            // saving.
            AmmoInventorySaveModel = new InventorySaveModel(componentJson["AmmoInventory"]);
            CurrentUpgradeLevel = MyJsonHelper.GetIntField(componentJson, "CurrentUpgradeLevel");
        }

        public override JSONObject GetSerializedJson()
        {
            var jsonTurret = new JSONObject();

            jsonTurret.AddField("KillAnimalProperty", KillAnimalProperty);
            jsonTurret.AddField("KillPredatorAnimalProperty", KillPredatorAnimalProperty);
            jsonTurret.AddField("KillHumanoidProperty", KillHumanoidProperty);
            jsonTurret.AddField("KillEnemyHumanoidProperty", KillEnemyHumanoidProperty);
            jsonTurret.AddField("AmmoInventory", AmmoInventorySaveModel.GetSerializedJson());
            jsonTurret.AddField("CurrentUpgradeLevel", CurrentUpgradeLevel);

            return jsonTurret;
        }
    }
}
