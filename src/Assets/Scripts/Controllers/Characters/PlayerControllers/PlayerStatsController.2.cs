/*
 * Holds the player's vital stats, equipment resistance and blueprint data, and passes per-frame
 * updates and incoming damage on to the live stats, telling the player view when damage lands or
 * death occurs. Restoring from a save works out the time spent logged out and the number of
 * in-game days played, then loads the vitals and recovers energy for that offline span.
 */
using System;
using Assets.Scripts.Models.CharacterModelData;
using UnityEngine;

namespace Assets.Scripts.Controllers.Characters.PlayerControllers
{
    public class PlayerStatsController
    {
        private PlayerViewController _player;

        /// <summary>
        /// Reads the player from the level manager, so the level's player must already exist when
        /// this object is built.
        /// </summary>
        public PlayerStatsController()
        {
            _player = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            LiveStats = new PlayerLiveStatsController();
            EquipmentStats = new PlayerEquipmentStatsController();
            BlueprintsData = new CharacterBlueprintsData();
        }

        public PlayerLiveStatsController LiveStats { get; private set; }
        public PlayerEquipmentStatsController EquipmentStats { get; private set; }
        public CharacterBlueprintsData BlueprintsData { get; protected set; }

        public bool IsUnderWater { get; set; }
        public DateTime StartGameTime { get; set; }
        public TimeSpan TimeDiffSinceLastLogin { get; set; }
        public int TotalSecondsPlayed { get; set; }
        public int LastAirDropDay { get; set; }
        public int TotalInGameDays { get; set; }

        /// <summary>
        /// OnDeath has no once-only guard here: it runs on every call that finds IsDead true after
        /// the update.
        /// </summary>
        public void ManualUpdate(float deltaTime)
        {
            LiveStats.ManualUpdate(deltaTime, IsUnderWater);
            if (LiveStats.IsDead)
            {
                _player.OnDeath();
            }
        }

        /// <summary>
        /// Equipment resistance is applied before the live stats see the damage, and OnDamaged and
        /// the death check run only when LiveStats.MakeDamage reports true.
        /// </summary>
        public void MakeDamage(float damage)
        {
            if (LiveStats.MakeDamage(EquipmentStats.ResistDamage(damage)))
            {
                _player.OnDamaged();
                if (LiveStats.IsDead)
                {
                    _player.OnDeath();
                }
            }
        }

        public void RestoreFromSaveModel(Models.SaveModels.Player.PlayerSaveModel saveModel)
        {
            var diffTime = DateTime.Now.Subtract(saveModel.LogoutTs);
            TimeDiffSinceLastLogin = diffTime;
            StartGameTime = DateTime.Now;
            TotalSecondsPlayed = saveModel.TotalSecondsPlayed;
            LastAirDropDay = saveModel.LastAirDropDay;
            // Whole day cycles played, rounded down: for example, 2500 seconds played with a
            // 1000-second cycle gives 2 days.
            TotalInGameDays = Mathf.FloorToInt(
                saveModel.TotalSecondsPlayed /
                GameManager.Instance.DataManager.MainGameLogic.LevelManager.WorldEnvironmentController.GameTimeController
                    .GetFullCycleTime());

            LiveStats.UpdateStatsFromSaveModel(saveModel.PlayerStats);

            // Runs after the saved vitals are loaded, so energy recovery for the logged-out time
            // starts from the restored values.
            LiveStats.RefreshPlayerEnergy(diffTime, saveModel.OnBed);
        }

        public bool IsPlayerActive()
        {
            return !LiveStats.IsDead;
        }

        public void OnDestory()
        {
            if (EquipmentStats != null)
            {
                EquipmentStats.OnDestory();
            }
        }
    }
}
