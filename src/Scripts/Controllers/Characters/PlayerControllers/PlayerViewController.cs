/*
 * Connects the player's scene object to the global player model and drives it. Initialize collects
 * components from the same game object, creates the plain helper controllers, spawns a nav mesh
 * builder, builds the UI and then subscribes to the model's ModelViewEventLink. After that,
 * control arrives as string messages: a per-frame tick with a delta time, destroy, death and
 * respawn. Each tick runs the sub-controllers in a fixed order and then writes the transform back
 * into the model. Damage comes in through Hit and MakeDamage, and health is read from the model's
 * live stats.
 */
using Controllers.Characters.PlayerControllers.PlayerActions;
using Controllers.MainManagers;
using Controllers.MainManagers.ModelViewEvent;
using Controllers.Map;
using Controllers.PlayerControls;
using Controllers.World.Base;
using Controllers.World.Boats;
using Controllers.World.Technics;
using Controllers.World.Water;
using Models.PlayerItems;
using UI.GameUi.HUD;
using UnityEngine;

namespace Controllers.Characters.PlayerControllers
{
    public class PlayerViewController : MonoBehaviour, IModelViewSubscriber, IHitable
    {
        public GlobalPlayerController GlobalPlayer { get; private set; }

        // the player's inventory lives with the global player
        public PlayerInventoryController InventoryController { get { return GlobalPlayer.InventoryController; } }

        public Transform CachedTransform { get; private set; }

        public GameManager GameManager { get; private set; }

        public PlayerCameraFxController PlayerCameraFxController { get; private set; }

        public PlayerUiController PlayerUiController { get; private set; }

        public InputController InputController { get; protected set; }

        public PlayerMovementController PlayerMovementController { get; private set; }

        public PlayerWorldInteractionController WorldInteractionController { get; protected set; }

        public PlayerEquipmentController PlayerEquipmentController { get; private set; }

        public PlayerAutoAimController PlayerAutoAimController { get; private set; }

        public ThirdParty.NavMeshComponents.LocalNavMeshBuilder LocalNavMeshBuilder { get; private set; }

        public WaterVolumeController CurrentWaterVolumeController { get; private set; }

        public bool Initialized { get; private set; }

        public BasePlayerAction CurrentPlayerAction { get; set; }

        /// <summary>
        /// The order of steps matters. CachedTransform must be set before
        /// SetGlobalPlayerController, which writes into it. Initialized becomes true only after
        /// every controller exists, and until then ManualUpdate returns at once. Settings are
        /// applied last, once the level view is complete.
        /// </summary>
        public void Initialize()
        {
            GameManager = GameManager.Instance;
            CachedTransform = transform;
            SetGlobalPlayerController();

            PlayerMovementController = gameObject.GetComponent<PlayerMovementController>();
            PlayerMovementController.Initialize();

            PlayerCameraFxController = new PlayerCameraFxController();

            WorldInteractionController = new PlayerWorldInteractionController();

            InputController = new InputController();

            PlayerEquipmentController = gameObject.GetComponent<PlayerEquipmentController>();
            PlayerEquipmentController.Initialize();

            PlayerAutoAimController = gameObject.GetComponent<PlayerAutoAimController>();
            PlayerAutoAimController.Initialize(this);

            LocalNavMeshBuilder = AssetResourcesManager.InstantiateFromReference("local_nav_mesh_builder").
                GetComponent<ThirdParty.NavMeshComponents.LocalNavMeshBuilder>();
            LocalNavMeshBuilder.Initialize();
            LocalNavMeshBuilder.FollowToAgent(CachedTransform);

            // The UI controller is added at runtime rather than fetched, and it must be
            // initialized before its quick slots panel can be refreshed.
            PlayerUiController = gameObject.AddComponent<PlayerUiController>();
            PlayerUiController.Initialize();
            PlayerUiController.GameScreenView.QuickSlotsPanel.Refresh();
            PlayerEquipmentController.SetEmptyHands();
            Initialized = true;
            GameManager.DataManager.ResourcesManager.SettingsManager.ApplySettingsInGameLevel();
        }

        /// <summary>
        /// Moves the transform to the position and rotation stored in the model, then subscribes,
        /// so messages start arriving only after the view is placed.
        /// </summary>
        private void SetGlobalPlayerController()
        {
            GlobalPlayer = GameManager.Instance.DataManager.MainGameLogic.GlobalWorldController.PlayerController;
            CachedTransform.localPosition = GlobalPlayer.LocalPosition;
            CachedTransform.eulerAngles = GlobalPlayer.LocalRotation;
            GlobalPlayer.ModelViewEventLink.Subscribe(this);
        }

        /// <summary>
        /// A null controller means the player has left the water, which turns InWaterMode off.
        /// Underwater mode is always reset to false here, so entering a volume starts at the
        /// surface and leaving one stops the underwater sound.
        /// </summary>
        public void SetWaterVolume(WaterVolumeController controller)
        {
            CurrentWaterVolumeController = controller;
            PlayerMovementController.InWaterMode = controller != null;
            SetUnderwaterMode(false);
        }

        /// <summary>
        /// The stats flag and the movement flag are kept in step. The interaction and equipment
        /// controllers are notified only when going under. The water mesh is hidden while the
        /// player is underwater and shown again on surfacing, but only when a volume is set.
        /// </summary>
        public void SetUnderwaterMode(bool underWater)
        {
            GlobalPlayer.PlayerStatsController.IsUnderWater = underWater;
            PlayerMovementController.UnderWaterMode = underWater;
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

            if (CurrentWaterVolumeController != null)
            {
                CurrentWaterVolumeController.EnableWaterMesh(!underWater);
            }
        }

        /// <summary>
        /// For "on_manual_update" the body must be a boxed float, because the cast throws
        /// InvalidCastException otherwise. Message types not listed here are ignored.
        /// </summary>
        public void OnNewMessage(string type, object body = null)
        {
            if (type == "on_manual_update")
            {
                ManualUpdate((float)body);
            }
            else if (type == "on_manual_destroy")
            {
                ManualDestroy();
            }
            else if (type == "on_player_death")
            {
                OnDeath();
            }
            else if (type == "on_player_respawn")
            {
                OnRespawn();
            }
        }

        public void OnDamaged()
        {
            SoundManager.Instance.PlayGameFx("player_hurt");
            PlayerUiController.ShowDamageEffect();
        }

        /// <summary>
        /// The backpack is spawned and the game saved before the player exits any vehicle. Movement
        /// is locked directly rather than through LockMovement, so AttackStopped is not called
        /// here. The underwater sound is stopped, but the UnderWaterMode flag is left as it is.
        /// </summary>
        public void OnDeath()
        {
            var mainGameLogicManager = GameManager.Instance.DataManager.MainGameLogic;
            mainGameLogicManager.LevelManager.PlayerBagSpawnController.SpawnNewPlayerBackpack();
            mainGameLogicManager.SaveLoadManager.SaveGame(false);

            if (GlobalPlayer.PlayerStatsController.IsInsideVehicle)
            {
                WorldInteractionController.ExitFromCurrentVehicle();
            }

            if (PlayerMovementController.UnderWaterMode)
            {
                SoundManager.Instance.StopGameFx("underwater_sounds");
            }

            PlayerUiController.GameScreenView.SetScreenMode("HUD_Death");
            PlayerMovementController.Locked = true;
            PlayerCameraFxController.ShowDeathAnimation();
        }

        /// <summary>
        /// Respawn unlocks through LockMovement, which also stops any attack, and then moves the
        /// player to the scene's default spawn position.
        /// </summary>
        public void OnRespawn()
        {
            GlobalPlayer.PlayerStatsController.LiveStats.SetDefaultValues();
            PlayerUiController.GameScreenView.SetScreenMode("HUD_Simple");
            PlayerCameraFxController.ResetCameraRotation();
            LockMovement(false);
            PlaceOnDefaultPosition();
        }

        /// <summary>
        /// Runs in this order each tick: world interaction, the current action, movement, input and
        /// auto-aim. The transform is then copied into the model so that it holds the position
        /// after movement, and the nav mesh builder updates last.
        /// </summary>
        protected void ManualUpdate(float deltaTime)
        {
            if (!Initialized)
            {
                return;
            }

            WorldInteractionController.ManualUpdate(deltaTime);

            UpdatePlayerActions(deltaTime);
            PlayerMovementController.ManualUpdate(deltaTime);
            InputController.ManualUpdate(deltaTime);
            PlayerAutoAimController.ManualUpdate(deltaTime);

            GlobalPlayer.UpdateLocalPosition(CachedTransform.position, CachedTransform.localEulerAngles);

            LocalNavMeshBuilder.ManualUpdate(deltaTime);
        }

        /// <summary>
        /// CurrentPlayerAction is set from outside and may be null, in which case no action runs.
        /// </summary>
        private void UpdatePlayerActions(float deltaTime)
        {
            if (CurrentPlayerAction != null)
            {
                CurrentPlayerAction.ManualUpdate(deltaTime);
            }
        }

        /// <summary>
        /// AttackStopped runs both when locking and when unlocking.
        /// </summary>
        public void LockMovement(bool enableLock)
        {
            PlayerMovementController.Locked = enableLock;
            PlayerEquipmentController.AttackStopped();
        }

        public void UseItem(ItemHolder itemHolder)
        {
            PlayerEquipmentController.OnQuickSlotClicked(itemHolder);
        }

        /// <summary>
        /// A dead player ignores further damage. The hurt sound and damage effect play only if the
        /// player survives the hit. For example, 30 damage against 20 health leaves the player
        /// dead, and OnDamaged is skipped.
        /// </summary>
        public void MakeDamage(float damage)
        {
            if (GlobalPlayer.PlayerStatsController.LiveStats.IsDead)
            {
                return;
            }

            GlobalPlayer.PlayerStatsController.MakeDamage(damage);
            if (!GlobalPlayer.PlayerStatsController.LiveStats.IsDead)
            {
                OnDamaged();
            }
        }

        // An explosion that reaches the player: the item's damage, scaled by the distance, as to players and enemies.
        public void Hit(Models.Items.ItemBase item, float damageCoeff = 1f, Vector3? hitPos = null)
        {
            // The damage is DamagePoints times damageCoeff; for example, 40 with a coefficient of
            // 0.5 deals 20. hitPos is not used.
            MakeDamage(item.BaseProperties.DamagePoints * damageCoeff);
        }

        public MaterialType GetMaterialType()
        {
            return MaterialType.Meat;
        }

        public void SetMaxHp(float newHp)
        {
        }

        /// <summary>
        /// Both the maximum and the current health are read from the model's live stats rather than
        /// stored on the view.
        /// </summary>
        public float GetMaxHp()
        {
            return GlobalPlayer.PlayerStatsController.LiveStats.Health.MaxValue;
        }

        public float GetCurrentHp()
        {
            return GlobalPlayer.PlayerStatsController.LiveStats.Health.CurrentValue;
        }

        public void SetCurrentHp(float hp)
        {
        }

        public bool NeedShowDamage()
        {
            return false;
        }

        public Models.TemplateBase GetTemplate()
        {
            return null;
        }

        /// <summary>
        /// Links the workbench to the model's craft controller and shows the UI marker;
        /// UnsetWorkbench reverses both steps.
        /// </summary>
        public void SetWorkbench(Models.Interactive.WorkbenchController workbenchController)
        {
            GlobalPlayer.CraftController.SetWorkbench(workbenchController);
            PlayerUiController.EnableWorkbenchMarker(true);
        }

        public void UnsetWorkbench(Models.Interactive.WorkbenchController workbenchController)
        {
            GlobalPlayer.CraftController.UnsetWorkbench(workbenchController);
            PlayerUiController.EnableWorkbenchMarker(false);
        }

        public void PlaceOnDefaultPosition()
        {
            CachedTransform.position = GameManager.Instance.DataManager.MainGameLogic.LevelManager.
                GetDefaultSpawnPositionOnCurrentScene();
        }

        /// <summary>
        /// Unsubscribes first so that no message reaches this object once it is destroyed. The nav
        /// mesh builder is null-checked because it is created only in Initialize.
        /// </summary>
        public void ManualDestroy()
        {
            GlobalPlayer.ModelViewEventLink.Unsubscribe(this);

            if (LocalNavMeshBuilder != null)
            {
                LocalNavMeshBuilder.ManualDestroy();
            }

            Destroy(gameObject);
        }
    }
}
