/*
 * Declares a plain class of seventeen fields, all typed object and without initializers. Each
 * field therefore starts null and can hold a value of any type, boxed numbers included. The class
 * has no methods.
 */
using UnityEngine;

namespace Models.SaveModels.Player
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
