/*
 * Groups the player's live stats, equipment stats and blueprint data, and forwards per-frame
 * updates and damage to them. Damage is first reduced by equipment resistance and then applied to
 * live stats. RestoreFromSaveModel loads the timers and stats from a save and refreshes energy for
 * the time spent offline. It also initializes equipment stats, which the constructor leaves
 * uninitialized.
 */
using System;
using Models;
using Models.CharacterModelData;
using Models.Items;
using Models.PlayerStats;
using Models.SaveModels.Player;
using UnityEngine;

namespace Controllers.Characters.PlayerControllers
{
    public class PlayerStatsController
    {
        public PlayerLiveStatsController LiveStats { get; private set; }
        public PlayerEquipmentStatsController EquipmentStats { get; private set; }
        public CharacterBlueprintsData BlueprintsData { get; protected set; }
        public DateTime StartGameTime { get; set; }
        public TimeSpan TimeDiffSinceLastLogin { get; set; }
        public int TotalSecondsPlayed { get; set; }
        public int LastAirDropDay { get; set; }
        public int TotalInGameDays { get; set; }
        public bool IsUnderWater { get; set; }
        public bool IsInsideVehicle { get; set; }

        private Map.GlobalPlayerController _globalPlayer;

        public PlayerStatsController(Map.GlobalPlayerController globalPlayerController)
        {
            _globalPlayer = globalPlayerController;
            LiveStats = new PlayerLiveStatsController(globalPlayerController);
            EquipmentStats = new PlayerEquipmentStatsController();
            BlueprintsData = new CharacterBlueprintsData();
        }

        public void ManualUpdate(float deltaTime)
        {
            // Once the player is dead, live stats stop updating entirely.
            if (LiveStats.IsDead)
            {
                return;
            }

            LiveStats.ManualUpdate(deltaTime, IsUnderWater);
        }

        public void MakeDamage(float damage)
        {
            LiveStats.MakeDamage(EquipmentStats.ResistDamage(damage));
        }

        public void RestoreFromSaveModel(PlayerSaveModel saveModel)
        {
            // The offline duration runs from the saved logout time to the current local time, and
            // it feeds the energy refresh below.
            TimeSpan timeDiff = DateTime.Now.Subtract(saveModel.LogoutTs);
            TimeDiffSinceLastLogin = timeDiff;
            StartGameTime = DateTime.Now;
            TotalSecondsPlayed = saveModel.TotalSecondsPlayed;
            LastAirDropDay = saveModel.LastAirDropDay;
            // Whole in-game days come from the play time over one day cycle. For example, 3000
            // seconds with a 1200-second cycle gives 2.
            TotalInGameDays = Mathf.FloorToInt(saveModel.TotalSecondsPlayed / World.GameTimeController.Instance.GetFullCycleTime());
            IsInsideVehicle = saveModel.IsInsideVehicle;
            LiveStats.UpdateStatsFromSaveModel(saveModel.PlayerStats);
            LiveStats.RefreshPlayerEnergy(timeDiff, saveModel.OnBed);
            EquipmentStats.Initialize(_globalPlayer);
        }

        public bool IsPlayerActive()
        {
            return !LiveStats.IsDead;
        }

        public bool IsStatsNormal()
        {
            return LiveStats.Health.CurrentState == PlayerStatState.Normal;
        }
    }
}
