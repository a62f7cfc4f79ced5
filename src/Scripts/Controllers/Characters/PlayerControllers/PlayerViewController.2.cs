/*
 * Sets up a player object's controllers and drives them each frame. Initialize first takes the
 * movement and equipment components from the same game object and creates the other controllers.
 * LinkPlayerUi must run after it, adding the UI component and finally setting Initialized. Until
 * then Update does nothing. Once initialized and while the player is active, each frame ticks
 * stats, world interaction, the current action, movement, input and crafting in that order. Event
 * methods for sleep, waking, damage, death and water switch screen modes, sounds and the movement
 * lock.
 */
using Assets.Scripts.Controllers.PlayerControls;
using Assets.Scripts.Controllers.Target;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Interactive;
using Assets.Scripts.Models.PlayerItems;
using Assets.Scripts.Models.PlayerStats;
using Assets.Scripts.UI.GameUi.HUD;
using UnityEngine;
using PlayerActions = Assets.Scripts.Controllers.Characters.PlayerControllers.PlayerActions;

namespace Assets.Scripts.Controllers.Characters.PlayerControllers
{
    public class PlayerViewController : MonoBehaviour
    {
        /// <summary>
        /// Set in Initialize and later used as the death-bag spawn point and the centre of the
        /// safety sphere cast.
        /// </summary>
        public Transform CachedTransform { get; private set; }
        public GameManager GameManager { get; private set; }
        public PlayerDataSerializationController DataSerializationController { get; private set; }
        public PlayerCameraFxController PlayerCameraFxController { get; private set; }

        public PlayerUiController PlayerUiController { get; private set; }
        public Controllers.PlayerControls.InputController InputController { get; protected set; }
        public PlayerMovementController PlayerMovementController { get; private set; }
        public PlayerCraftController CraftController { get; protected set; }
        public PlayerStatsController PlayerStatsController { get; protected set; }
        public PlayerWorldInteractionController WorldInteractionController { get; protected set; }
        public PlayerInventoryController InventoryController { get; protected set; }
        public PlayerEquipmentController PlayerEquipmentController { get; private set; }
        public PlayerInboxController InboxController { get; private set; }
        public PlayerActions.BasePlayerAction CurrentPlayerAction { get; set; }
        public bool Initialized { get; private set; }

        /// <summary>
        /// The movement and equipment controllers must already be components on this game object.
        /// GetComponent returns null otherwise, and the Initialize call right after it would throw.
        /// </summary>
        public void Initialize()
        {
            GameManager = GameManager.Instance;
            CachedTransform = transform;

            PlayerMovementController = gameObject.GetComponent<PlayerMovementController>();
            PlayerMovementController.Initialize();

            DataSerializationController = new PlayerDataSerializationController();
            PlayerCameraFxController = new PlayerCameraFxController();
            WorldInteractionController = new PlayerWorldInteractionController();
            InventoryController = new PlayerInventoryController();
            CraftController = new PlayerCraftController();
            InputController = new Controllers.PlayerControls.InputController();
            PlayerStatsController = new PlayerStatsController();
            InboxController = new PlayerInboxController();
            InboxController.Initialize();

            PlayerEquipmentController = gameObject.GetComponent<PlayerEquipmentController>();
            PlayerEquipmentController.Initialize();
        }

        /// <summary>
        /// Needs Initialize to have run, because it uses the equipment and stats controllers
        /// created there. Initialized is set last, so ManualUpdate stays idle until the UI and
        /// equipment stats exist.
        /// </summary>
        public void LinkPlayerUi()
        {
            PlayerUiController = gameObject.AddComponent<PlayerUiController>();
            PlayerUiController.Initialize();
            PlayerUiController.GameScreenView.QuickSlotsPanel.Refresh();

            PlayerEquipmentController.SetEmptyHands();
            PlayerStatsController.EquipmentStats.Initialize();

            Initialized = true;
        }

        /// <summary>
        /// Used for a fresh game: the default inventory is set up before the craft controller, then
        /// play-time counters and the air-drop day are reset to zero.
        /// </summary>
        public void SetNewGameData()
        {
            InventoryController.InitializeDefault();
            CraftController.InitializeAfterPlayerInventory();

            PlayerStatsController.StartGameTime = System.DateTime.Now;
            PlayerStatsController.TotalSecondsPlayed = 0;
            PlayerStatsController.LastAirDropDay = 0;
        }

        /// <summary>
        /// Entering water switches interaction and equipment into underwater mode and starts a
        /// looping sound. Leaving water only stops that sound.
        /// </summary>
        public void SetUnderwaterMode(bool underWater)
        {
            PlayerStatsController.IsUnderWater = underWater;
            if (underWater)
            {
                WorldInteractionController.UnderwaterOn();
                PlayerEquipmentController.UnderwaterOn();

                SoundManager.Instance.PlayGameFx("underwater_sounds", 0.1f, 1f, true);
            }
            else
            {
                SoundManager.Instance.StopGameFx("underwater_sounds", 0);
            }
        }

        /// <summary>
        /// Switches the HUD to the sleep mode and locks movement; OnAwake reverses both by
        /// returning to the previous screen mode.
        /// </summary>
        public void OnSleep()
        {
            PlayerUiController.GameScreenView.SetScreenMode("HUD_Sleep");
            PlayerMovementController.Locked = true;
            GameManager.DisplayManager.ShowDialogView("FellAsleepDialog", null);
        }

        public void OnAwake()
        {
            PlayerUiController.GameScreenView.SwitchToPreviousScreenMode();
            PlayerMovementController.Locked = false;
        }

        public void OnDamaged()
        {
            SoundManager.Instance.PlayGameFx("player_hurt", 0f, 1f, false);
            PlayerCameraFxController.CameraShaking.Shake();
            PlayerUiController.ShowDamageEffect();
        }

        /// <summary>
        /// Drops a bag at the current position and saves the game before the death screen is shown.
        /// The underwater loop is stopped here because it would otherwise keep playing.
        /// </summary>
        public void OnDeath()
        {
            GameManager.DataManager.MainGameLogic.LevelManager.PlayerBagSpawnController.AddBag(CachedTransform.position);
            GameManager.DataManager.MainGameLogic.SaveLoadManager.SaveGame(false);

            if (PlayerStatsController.IsUnderWater)
            {
                GameManager.SoundManager.StopGameFx("underwater_sounds", 0);
            }

            PlayerUiController.GameScreenView.SetScreenMode("HUD_Death");
            PlayerMovementController.Locked = true;
            PlayerCameraFxController.ShowDeathAnimation();
        }

        /// <summary>
        /// The null checks cover an object destroyed before Initialize created these controllers.
        /// </summary>
        private void OnDestroy()
        {
            if (PlayerStatsController != null)
            {
                PlayerStatsController.OnDestory();
            }

            if (InboxController != null)
            {
                InboxController.ClearOnDestroy();
            }
        }

        /// <summary>
        /// Does nothing until LinkPlayerUi has set Initialized, and skips the whole frame while the
        /// stats controller reports the player inactive.
        /// </summary>
        protected void ManualUpdate(float deltaTime)
        {
            if (!Initialized)
                return;

            if (!PlayerStatsController.IsPlayerActive())
                return;

            PlayerStatsController.ManualUpdate(deltaTime);
            WorldInteractionController.ManualUpdate(deltaTime);

            UpdatePlayerActions(deltaTime);

            PlayerMovementController.ManualUpdate(deltaTime);
            InputController.ManualUpdate(deltaTime);
            CraftController.ManualUpdate(deltaTime);
        }

        /// <summary>
        /// The current action is optional; a null action simply skips this step.
        /// </summary>
        private void UpdatePlayerActions(float deltaTime)
        {
            if (CurrentPlayerAction != null)
                CurrentPlayerAction.ManualUpdate(deltaTime);
        }

        /// <summary>
        /// Writes the same Locked flag as LockMovement, so the two calls are interchangeable.
        /// </summary>
        public void LockRotation(bool enableLock)
        {
            PlayerMovementController.Locked = enableLock;
        }

        public void LockMovement(bool enableLock)
        {
            PlayerMovementController.Locked = enableLock;
        }

        public void UseItem(ItemHolder itemHolder)
        {
            PlayerEquipmentController.OnQuickSlotClicked(itemHolder);
        }

        public void MakeDamage(float damage)
        {
            PlayerStatsController.MakeDamage(damage);
        }

        public void SetWorkbench(WorkbenchController workbenchController)
        {
            CraftController.SetWorkbench(workbenchController);
        }

        public void UnsetWorkbench(WorkbenchController workbenchController)
        {
            CraftController.UnsetWorkbench(workbenchController);
        }

        public void SetAutoAimMode(bool enable)
        {
            WorldInteractionController.AutoAimMode = enable;
        }

        /// <summary>
        /// Unity calls this once per frame; the frame's delta time is passed on so every controller
        /// advances by the same step.
        /// </summary>
        private void Update()
        {
            ManualUpdate(Time.deltaTime);
        }

        /// <summary>
        /// Returns false whenever health is not in the Normal state. Otherwise a sphere of radius 7
        /// is swept 15 units upward from the player against all layers, ignoring triggers. Any hit
        /// object with an ImTarget that reports danger makes the result false. For example, a
        /// dangerous target 5 units to the side lies inside the swept volume, while one 8 units
        /// away does not.
        /// </summary>
        public bool IsPlayerInSafe()
        {
            if (PlayerStatsController.LiveStats.Health.CurrentState == PlayerStatState.Normal)
            {
                RaycastHit[] list = Physics.SphereCastAll(CachedTransform.position, 7, Vector3.up, 15,-1,QueryTriggerInteraction.Ignore);

                if (list != null && list.Length > 0)
                {
                    foreach (var item in list)
                    {
                        ImTarget target = item.transform.GetComponent<ImTarget>();

                        if (target != null)
                        {
                            if (target.IsDangerForPlayer())
                                return false;
                        }
                    }
                }
                // Reached when nothing was hit or none of the hit targets is dangerous.
                return true;
            }
            return false;
        }
    }
}
