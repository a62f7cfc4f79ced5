/*
 * Base class for the logic of the item the player holds. It is driven from outside through
 * Initialize, ItemWasSelected, EnableController, DisableController and the input hooks, which
 * subclasses override. Initialize caches the player, its cameras, the equipment controller and the
 * hands controller, and must run before the other calls. Enabling subscribes to the run-mode event
 * and shows the hands. Disabling undoes both, clears the hands and resets the selection.
 * ReduceItemAmount lets subclasses use up the held stack and switch to empty hands when it runs
 * out.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.MainManagers.GameReferences;
using Assets.Scripts.Controllers.World;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.GameSettings;
using Assets.Scripts.Models.Items;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Models.PlayerItems
{
    public class BaseItemController : MonoBehaviour
    {
        /// <summary>
        /// Управление выбранного айтема
        /// </summary>
        protected GameManager GameManager;

        /// <summary>
        /// Игрок
        /// </summary>
        protected PlayerViewController Player;

        /// <summary>
        /// Выбранный итем (null если не выбран)
        /// </summary>
        public ItemHolder SelectedItem { get; protected set; }

        /// <summary>
        /// Камера игрока
        /// </summary>
        protected Camera PlayerCamera;

        /// <summary>
        /// Камера рук игрока
        /// </summary>
        protected Camera PlayerHandsCamera;

        /// <summary>
        /// Контроллер предметов
        /// </summary>
        protected PlayerEquipmentController EquipmentController;

        /// <summary>
        /// Контроллер рук
        /// </summary>
        protected BaseHandsController HandsController;

        protected ObjectPoolController _poolController;

        protected SettingsManager _settingsManager;

        /// <summary>
        /// Guards EnableController and DisableController, so the run-mode handler is subscribed at
        /// most once and removed only when subscribed.
        /// </summary>
        protected bool IsEnabled;

        public void Initialize(GameManager gameManager, BaseHandsController handsController)
        {
            GameManager = gameManager;
            Player = GameManager.DataManager.MainGameLogic.LevelManager.Player;
            PlayerCamera = Player.PlayerCameraFxController.PlayerCamera;
            PlayerHandsCamera = Player.PlayerCameraFxController.PlayerHandsCamera;
            EquipmentController = Player.PlayerEquipmentController;
            HandsController = handsController;
            // The subclass hook runs before _poolController and _settingsManager are assigned, so
            // overrides cannot rely on those two fields yet.
            OnControllerInitialize();

            _poolController = GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController;
            _settingsManager = GameManager.Instance.DataManager.ResourcesManager.SettingsManager;
        }

        /// <summary>
        /// A private handler is subscribed instead of the virtual method, so subscribe and
        /// unsubscribe always name the same method.
        /// </summary>
        private void OnRunModeChangedHandler(bool runMode)
        {
            OnRunModeChanged(runMode);
        }

        public void ItemWasSelected(ItemHolder itemHolder)
        {
            // The hands are cleared before the subclass hook, so OnItemWasSelected starts with
            // nothing instantiated. EnableController does nothing if the controller is already
            // enabled.
            SelectedItem = itemHolder;
            HandsController.ClearHands();
            EnableController();
            OnItemWasSelected(itemHolder);
        }

        public void EnableController()
        {
            if (!IsEnabled)
            {
                Player.PlayerMovementController.RunModeChanged += OnRunModeChangedHandler;
                HandsController.gameObject.SetActive(true);
                OnControllerEnable();
                IsEnabled = true;
            }
        }

        public void DisableController()
        {
            if (IsEnabled)
            {
                Player.PlayerMovementController.RunModeChanged -= OnRunModeChangedHandler;
                HandsController.ClearHands();
                SelectedItem = ItemHolder.ItemHolderNull;
                HandsController.gameObject.SetActive(false);
                OnControllerDisable();
                IsEnabled = false;
            }
        }

        protected void ReduceItemAmount(int amount)
        {
            // Example: with 3 held, using 1 leaves 2. Using 3 reaches 0, so the selection becomes
            // the null holder and the active quick slot view is cleared before the quick slots are
            // notified.
            SelectedItem.Amount -= amount;
            if (SelectedItem.Amount <= 0)
            {
                SelectedItem = ItemHolder.ItemHolderNull;
                Player.PlayerUiController.GameScreenView.QuickSlotsPanel.ActiveSlotView = null;
            }

            Player.InventoryController.PlayerInventory.QuickSlots.NotifyChanged();

            // This check runs after the notification, so the quick slots see the new amount before
            // the equipment switches to empty hands.
            if (SelectedItem == ItemHolder.ItemHolderNull)
                EquipmentController.SetEmptyHands();
        }

        public virtual void AttackStarted()
        {
        }

        public virtual void AttackStopped()
        {
        }

        public virtual void ReloadClicked()
        {
        }

        public virtual void PlusClicked()
        {
        }

        public virtual void MinusClicked()
        {
        }

        public virtual void RotateClicked()
        {
        }

        public virtual void GridClicked(bool state)
        {
        }

        public virtual void ShowItemMenuClicked()
        {
        }

        public virtual void ReloadFinished()
        {
        }

        public virtual void OnRunModeChanged(bool runMode)
        {
        }

        protected virtual void OnItemWasSelected(ItemHolder itemHolder)
        {
            // Default attack icon. Overrides that skip base keep whatever icon they set elsewhere.
            Player.PlayerUiController.GameScreenView.ActionButtons.AttackButton.IconSprite.spriteName = "ActionPunch";
        }

        protected virtual void OnControllerInitialize()
        {
        }

        protected virtual void OnControllerEnable()
        {
        }

        protected virtual void OnControllerDisable()
        {
        }

        public virtual void ManualUpdate(float deltaTime)
        {
        }

        private void OnDestroy()
        {
            // Removes the subscription if the component is destroyed while still enabled. The null
            // checks cover destruction before Initialize has run.
            if (Player != null && Player.PlayerMovementController != null)
            {
                if (Player.PlayerMovementController.RunModeChanged != null)
                {
                    Player.PlayerMovementController.RunModeChanged -= OnRunModeChangedHandler;
                }
            }
        }

        public virtual void ManualAimChanged(bool manualAimMode)
        {
        }
    }
}
