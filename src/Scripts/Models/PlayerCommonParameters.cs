/*
 * Reads the player's starting data from the reference named PlayerInitialData: the list of
 * blueprints learned by default, plus two energy recovery speeds (normal and on a bed) from its
 * common_parameters object.
 */
using Controllers.MainManagers.GameReferences;
using Tools.WorkWithFiles;
using System.Collections.Generic;

namespace Models
{
    public class PlayerCommonParameters
    {
        public List<string> DefaultBlueprints { get; private set; }
        public float EnergyRecoverySpeed { get; private set; }
        public float EnergyRecoverySpeedOnBed { get; private set; }

        public PlayerCommonParameters(ReferencesManager referencesManager)
        {
            var initialPlayerText = referencesManager.References["PlayerInitialData"];
            var initialPlayerJson = new JSONObject(initialPlayerText);
            DefaultBlueprints = MyJsonHelper.GetListStringField(initialPlayerJson, "default_learned_blueprints");

            var commonParameters = initialPlayerJson["common_parameters"];
            // These values index the JSON directly with no default value, unlike the blueprint
            // list, which is read through the helper.
            EnergyRecoverySpeed = commonParameters["energy_recovery_speed"].n;
            EnergyRecoverySpeedOnBed = commonParameters["energy_recovery_speed_on_bed"].n;
        }
    }
}
