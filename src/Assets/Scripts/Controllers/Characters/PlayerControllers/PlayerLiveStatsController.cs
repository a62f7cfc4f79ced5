/*
 * Holds five player stats built from the "main_stats" section of the PlayerStats reference and
 * advances them each frame. ManualUpdate drains energy, hunger and thirst over time and moves
 * oxygen down under water and up above it. It then takes health away for each of hunger, thirst
 * and oxygen that has reached zero, and publishes "on_player_death" through the global player's
 * event link when health is at or below zero. Damage, item use, energy recovery after logout and
 * default resets act on the same stats. Save and restore copy four of the stats plus the death
 * flag.
 */
using System;
using Controllers.MainManagers;
using Models;
using Models.Items;
using Models.PlayerStats;
using Models.SaveModels.Player;

namespace Controllers.Characters.PlayerControllers
{
    public class PlayerLiveStatsController
    {
        public PlayerStatChanging Health;
        public PlayerStatChanging Hunger;
        public PlayerStatChanging Thirst;
        public PlayerStatChanging Energy;
        public PlayerStatChanging O2Level;

        public bool IsDead { get; set; }

        private Map.GlobalPlayerController _globalPlayerController;

        public PlayerLiveStatsController(Map.GlobalPlayerController globalPlayerController)
        {
            _globalPlayerController = globalPlayerController;
            JSONObject referenceData = new JSONObject(GameManager.Instance.DataManager.ResourcesManager.ReferencesManager
                .GetReference(GameReferences.ReferencesNames.PlayerStats));
            JSONObject mainStatsData = referenceData["main_stats"];
            Health = new PlayerStatChanging("Health", mainStatsData);
            Hunger = new PlayerStatChanging("Hunger", mainStatsData);
            Thirst = new PlayerStatChanging("Thirst", mainStatsData);
            Energy = new PlayerStatChanging("Energy", mainStatsData);
            O2Level = new PlayerStatChanging("O2Level", mainStatsData);
        }

        /// <summary>
        /// The health drains below are fractions of Health.MaxValue per 60 units of deltaTime, and
        /// they add up when several stats are empty at once.
        /// </summary>
        public void ManualUpdate(float deltaTime, bool isUnderWater)
        {
            Energy.UpdateOnTime(deltaTime);
            Hunger.UpdateOnTime(deltaTime);
            Thirst.UpdateOnTime(deltaTime);

            // Oxygen falls by 4 per unit of deltaTime under water and rises by 8 above it. It is
            // set to exactly 0 or 100 only on a call that starts at or past that bound, so one
            // step can carry it past the bound before that happens.
            if (isUnderWater)
            {
                if (O2Level.CurrentValue > 0)
                {
                    O2Level.CurrentValue -= deltaTime * 4;
                }
                else
                {
                    O2Level.CurrentValue = 0;
                }
            }
            else
            {
                if (O2Level.CurrentValue < 100)
                {
                    O2Level.CurrentValue += deltaTime * 8;
                }
                else
                {
                    O2Level.CurrentValue = 100;
                }
            }

            // Worked example: with MaxValue 100 and deltaTime 0.02, an empty hunger stat costs
            // 0.02*100*0.15/60 = 0.0005 health and empty oxygen costs 0.02*100*4/60 ≈ 0.033.
            if (Hunger.CurrentValue <= 0)
            {
                Health.CurrentValue -= deltaTime * Health.MaxValue * 0.15f / 60;
            }

            if (Thirst.CurrentValue <= 0)
            {
                Health.CurrentValue -= deltaTime * Health.MaxValue * 0.10f / 60;
            }

            if (O2Level.CurrentValue <= 0)
            {
                Health.CurrentValue -= deltaTime * Health.MaxValue * 4 / 60;
            }

            // Unlike MakeDamage, this path does not pin health at zero, and the death event is
            // published on each call where health is at or below zero.
            if (Health.CurrentValue <= 0)
            {
                IsDead = true;
                _globalPlayerController.ModelViewEventLink.Publish("on_player_death");
            }
        }

        /// <summary>
        /// O2Level is neither saved here nor restored in UpdateStatsFromSaveModel, so after a load
        /// it keeps whatever value it already had.
        /// </summary>
        public PlayerStatsSaveModel GetSaveModel()
        {
            PlayerStatsSaveModel playerStatsSaveModel = new PlayerStatsSaveModel();
            playerStatsSaveModel.Health = Health.CurrentValue;
            playerStatsSaveModel.Hunger = Hunger.CurrentValue;
            playerStatsSaveModel.Thirst = Thirst.CurrentValue;
            playerStatsSaveModel.Energy = Energy.CurrentValue;
            playerStatsSaveModel.IsDead = IsDead;
            return playerStatsSaveModel;
        }

        public void UpdateStatsFromSaveModel(PlayerStatsSaveModel saveModel)
        {
            Health.CurrentValue = saveModel.Health;
            Hunger.CurrentValue = saveModel.Hunger;
            Thirst.CurrentValue = saveModel.Thirst;
            Energy.CurrentValue = saveModel.Energy;
            IsDead = saveModel.IsDead;
        }

        /// <summary>
        /// Applies the item's four consumable effects through UpdateStat; oxygen is not affected by
        /// items.
        /// </summary>
        public void ItemUsed(ItemBase item)
        {
            Hunger.UpdateStat(item.ConsumableProperties.HungerEffect);
            Thirst.UpdateStat(item.ConsumableProperties.ThirstEffect);
            Health.UpdateStat(item.ConsumableProperties.HealthEffect);
            Energy.UpdateStat(item.ConsumableProperties.EnergyEffect);
        }

        /// <summary>
        /// Returns false and changes nothing once the player is dead, and returns true otherwise.
        /// Lethal damage pins health at 0, sets IsDead and publishes "on_player_death"; because
        /// later calls return early, that publish happens only once through this method.
        /// </summary>
        public bool MakeDamage(float damage)
        {
            if (IsDead)
            {
                return false;
            }

            Health.CurrentValue -= damage;
            if (Health.CurrentValue <= 0)
            {
                Health.CurrentValue = 0;
                IsDead = true;
                _globalPlayerController.ModelViewEventLink.Publish("on_player_death");
            }

            return true;
        }

        /// <summary>
        /// The recovery is offline seconds multiplied by the bed or normal rate from the common
        /// parameters. For example, 600 seconds at a rate of 0.05 passes 30 to UpdateStat.
        /// </summary>
        public void RefreshPlayerEnergy(TimeSpan timeSinceLastLogout, bool onBed)
        {
            PlayerCommonParameters commonParameters = ModelsManager.ModelsData.CommonParameters;
            float multiplier = onBed
                ? commonParameters.EnergyRecoverySpeedOnBed
                : commonParameters.EnergyRecoverySpeed;
            Energy.UpdateStat((float)timeSinceLastLogout.TotalSeconds * multiplier);
        }

        /// <summary>
        /// Energy is not reset here, unlike the other four stats.
        /// </summary>
        public void SetDefaultValues()
        {
            IsDead = false;
            Hunger.CurrentValue = Hunger.MaxValue;
            Thirst.CurrentValue = Thirst.MaxValue;
            Health.CurrentValue = Health.MaxValue;
            O2Level.CurrentValue = O2Level.MaxValue;
        }
    }
}
