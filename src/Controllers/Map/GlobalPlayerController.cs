/*
 * Represents the player on the global map, composed of inventory, crafting, stats, inbox, skills
 * and serialization controllers; four of these receive this object. SetNewGameData prepares a
 * fresh game in several steps. It fills the inventory, lets crafting initialize from it, resets
 * play-time and air-drop stats, and initializes equipment stats. It then places the player on the
 * "PlayerBigIsland" map place, using the position and y rotation read from the "player" section of
 * the start-game configuration. Per-frame updates of stats and crafting run only while the stats
 * controller reports the player as active.
 */
using System;
using Controllers.Characters.PlayerControllers;
using Controllers.MainManagers;
using Controllers.MainManagers.GameReferences;
using Controllers.World.Base;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Controllers.Map
{
    public class GlobalPlayerController : GlobalObjectController
    {
        public GlobalPlayerController(World.GlobalWorldScripts.GlobalWorldController globalWorldController) : base(
            globalWorldController)
        {
            InventoryController = new PlayerInventoryController();
            CraftController = new PlayerCraftController(this);
            PlayerStatsController = new PlayerStatsController(this);
            InboxController = new PlayerInboxController();
            PlayerSkillsController = new PlayerSkillsController(this);
            DataSerializationController = new PlayerDataSerializationController(this);
        }

        public PlayerDataSerializationController DataSerializationController { get; private set; }
        public PlayerCraftController CraftController { get; protected set; }
        public PlayerStatsController PlayerStatsController { get; protected set; }
        public PlayerInventoryController InventoryController { get; protected set; }
        public PlayerInboxController InboxController { get; private set; }
        public PlayerSkillsController PlayerSkillsController { get; private set; }
        
        public void SetNewGameData()
        {
            InventoryController.InitializeDefault();
            // Crafting is initialized only after the inventory has its default contents.
            CraftController.InitializeAfterPlayerInventory();
            // DateTime.Now records local clock time, not UTC.
            PlayerStatsController.StartGameTime = DateTime.Now;
            PlayerStatsController.TotalSecondsPlayed = 0;
            PlayerStatsController.LastAirDropDay = 0;
            PlayerStatsController.EquipmentStats.Initialize(this);
            
            //стартовая позиция игрока
            JSONObject jsonStartGameConfig = new JSONObject(GameManager.Instance.DataManager.ResourcesManager.ReferencesManager.
                GetReference(ReferencesNames.StartGameConfiguration));
            JSONObject jsonConfigPlayer = jsonStartGameConfig["player"];

            GlobalMapPlace startMapPlace = _globalWorldController.GlobalMapPlaceManager.GlobalMapPlaces["PlayerBigIsland"];
            Vector3 startPosition = MyJsonHelper.GetVector3Field(jsonConfigPlayer, "position");
            // Only the yaw comes from the config. The two-argument Vector3 constructor leaves z at
            // zero, and x is given as zero.
            Vector3 startRotation = new Vector3(0,MyJsonHelper.GetFloatField(jsonConfigPlayer,"rotation_y"));
            
            // This overload sets the map place first, which the global position calculation needs.
            UpdateLocalPosition(startMapPlace, startPosition, startRotation);
        }

        protected override void OnManualUpdate(float deltaTime)
        {
            // An inactive player skips both the stats and crafting updates, but the base class
            // still publishes the update event afterwards.
            if (!PlayerStatsController.IsPlayerActive())
            {
                return;
            }
            PlayerStatsController.ManualUpdate(deltaTime);
            CraftController.ManualUpdate(deltaTime);
        }
    }
}
