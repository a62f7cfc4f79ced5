/*
 * Reads the player's starting settings once, from the JSON text stored under the
 * "PlayerInitialData" reference. These are the list of blueprints learned from the start and two
 * energy-recovery rates. All three are set in the constructor and are read-only afterwards.
 */
#region using directives

using System.Collections.Generic;
using Assets.Scripts.Controllers.MainManagers.GameReferences;
using Assets.Scripts.Tools.WorkWithFiles;

#endregion

namespace Assets.Scripts.Models
{
    public class PlayerCommonParameters
    {
        public PlayerCommonParameters(ReferencesManager referencesManager)
        {
            string playerInitJson = referencesManager.References["PlayerInitialData"];
            JSONObject itemProps = new JSONObject(playerInitJson, -2, false, false);
            DefaultBlueprints = MyJsonHelper.GetListStringField(itemProps, "default_learned_blueprints");

            // Both rates come from the nested "common_parameters" object. .n is the numeric value
            // of the field.
            JSONObject playerCommon = itemProps["common_parameters"];
            EnergyRecoverySpeed = playerCommon["energy_recovery_speed"].n;
            EnergyRecoverySpeedOnBed = playerCommon["energy_recovery_speed_on_bed"].n;
        }

        /// <summary>
        /// стандартные рецепты
        /// </summary>
        public List<string> DefaultBlueprints { get; private set; }

        /// <summary>
        /// полное восстановление энергии за секунду
        /// </summary>
        public float EnergyRecoverySpeed { get; private set; }

        /// <summary>
        /// полное восстановление энергии за секунду на кровати
        /// </summary>
        public float EnergyRecoverySpeedOnBed { get; private set; }
    }
}
