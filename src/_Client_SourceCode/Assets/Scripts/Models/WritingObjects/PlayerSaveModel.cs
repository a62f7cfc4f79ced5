/*
 * Lists the parts of a player save as untyped object fields: timing values, save version, bed and
 * scene state, position and rotation, stats, ratings, craft, inventory, recipes, conditions and
 * scene data. The class contains no logic.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Localization;
using Assets.Scripts.Models.PlayerStats;
using Assets.Scripts.Models.SaveModels;
using Assets.Scripts.UI.Quests;
using Assets.Scripts.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Models
{
    public class PlayerSaveItemModelDummy
    {
        public object LogoutTs;
        public object CurrentCycleTime;
		public object TotalSecondsPlayed;
        public object LastAirDropDay;
        public object SaveVersion;
        public object OnBed;
		public object CurrentScene;
        public object Position;
        public object Rotation;
        public object Stats;
        public object UpgradableStats;
        public object RatingsValues;
        public object SavedCraft;
        public object PlayerInventory;
        public object LearnedRecipes;
        public object Conditions;
		public object ScenesData;

    }
}
