/*
 * Reports player progress to the active social platform. Each public method maps one in-game event
 * to a fixed achievement ID and passes it to a private Increment or Unlock helper. Both helpers do
 * nothing until the local user is authenticated. Incremental achievements go through the Play
 * Games plugin instance, while one-shot achievements use the generic Social.ReportProgress call.
 * The result callbacks ignore the success flag, so a failed report leaves no trace in game state.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

namespace Assets.Scripts.Models
{
    public class Achievements
    {
        /// <summary>
        /// Achievement identifiers passed straight to the platform calls; they are public and
        /// mutable, so any caller can replace an ID before reporting.
        /// </summary>
        public string BeginnerHinter = "ACHIEVEMENT_ID_BEGINNER_HUNTER";
        public string Hunter = "ACHIEVEMENT_ID_HUNTER";
        public string ProfessionalHunter = "ACHIEVEMENT_ID_PROFESSIONAL_HUNTER";
        public string Miner = "ACHIEVEMENT_ID_MINER";
        public string EarnerFire = "ACHIEVEMENT_ID_EARNER_FIRE";
        public string Lumberjack = "ACHIEVEMENT_ID_LUMBERJACK";
        public string EarnerWater = "ACHIEVEMENT_ID_EARNER_WATER";
        public string Workman = "ACHIEVEMENT_ID_WORKMAN";

        /// <summary>
        /// Casts Social.Active to PlayGamesPlatform, so this works only when that platform is the
        /// active one; any other active platform throws an InvalidCastException here.
        /// </summary>
        public void ShowUI()
        {
            if (!Social.localUser.authenticated)
            {
                return;
            }
            ((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowAchievementsUI();
        }

        private void Increment(string achievementId, int amount = 1)
        {
            if (!Social.localUser.authenticated)
            {
                return;
            }

            GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement(
                                achievementId, amount, (bool success) =>
                {
                    return;
                });
        }

        /// <summary>
        /// A progress of 100 percent marks the achievement as fully earned in a single report.
        /// </summary>
        private void Unlock(string achievementsId)
        {
            if (!Social.localUser.authenticated)
            {
                return;
            }

            Social.ReportProgress(achievementsId, 100.00f, (bool success) =>
            {
                return;
            });
        }

        public void IncrementBeginnerHunter(int amount = 1)
        {
            Increment(BeginnerHinter);
        }

        public void IncrementHunter(int amount = 1)
        {
            Increment(Hunter);
        }

        public void IncrementProfessionalHunter(int amount = 1)
        {
            Increment(ProfessionalHunter);
        }

        public void IncrementWorkman(int amount = 1)
        {
            Increment(Workman, amount);
        }

        public void IncrementMiner(int amount = 1)
        {
            Increment(Miner, amount);
        }

        public void IncrementLumberjack(int amount = 1)
        {
            Increment(Lumberjack, amount);
        }

        public void UnlockEarnerFire()
        {
            Unlock(EarnerFire);
        }

        public void UnlockEarnerWater()
        {
            Unlock(EarnerWater);
        }

        //For testing only
        public void ResetAchievements()
        {
            GameCenterPlatform.ResetAllAchievements(delegate (bool success) { });
        }
    }
}
