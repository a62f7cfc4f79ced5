/*
 * Base for controllers that drive the held item. They react to selection, enabling and disabling,
 * and expose virtual input hooks for subclasses to override. Initialize must run first: it caches
 * the player, cameras, equipment controller, hands controller, object pool and settings. Selecting
 * an item clears the hands, enables the controller and calls OnItemWasSelected. Enabling
 * subscribes to run-mode changes and shows the hands; disabling reverses that, clears the
 * selection and turns auto-aim off.
 */
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.Characters.PlayerControllers.PlayerActions;
using Controllers.World.Base;
using Models.GameSettings;
using UI.UiHelpScripts;
using UnityEngine;
using Tools;

namespace Models.PlayerItems
{
    public class BaseItemController : MonoBehaviour
    {
        public ItemHolder SelectedItem { get; protected set; }
        protected bool IsEnabled;
        protected GameManager GameManager;
        protected PlayerViewController Player;
        protected Camera PlayerCamera;
        protected Camera PlayerHandsCamera;
        protected PlayerEquipmentController EquipmentController;
        protected BaseHandsController HandsController;
        protected ObjectPoolController _poolController;
        protected SettingsManager _settingsManager;
        protected ButtonController _attackButtonView;
        
        public void Initialize(GameManager gameManager, BaseHandsController handsController)
        {
            GameManager = gameManager;
            Player = GameManager.DataManager.MainGameLogic.LevelManager.Player;
            PlayerCamera = Player.PlayerCameraFxController.PlayerCamera;
            PlayerHandsCamera = Player.PlayerCameraFxController.PlayerHandsCamera;
            EquipmentController = Player.PlayerEquipmentController;
            HandsController = handsController;
            // OnControllerInitialize runs before the pool and settings fields are assigned, so
            // overrides cannot use them there.
            OnControllerInitialize();
            _poolController = GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController;
            _settingsManager = GameManager.Instance.DataManager.ResourcesManager.SettingsManager;
        }

        /// <summary>
        /// A named handler, so the same delegate can be unsubscribed on disable and on destroy.
        /// </summary>
        private void OnRunModeChangedHandler(bool runMode)
        {
            OnRunModeChanged(runMode);
        }

        public void ItemWasSelected(ItemHolder itemHolder)
        {
            SelectedItem = itemHolder;
            HandsController.ClearHands();
            EnableController();
            OnItemWasSelected(itemHolder);
        }

        public void EnableController()
        {
            // The IsEnabled guard stops repeated enables from subscribing the handler twice.
            if (!IsEnabled)
            {
                Player.PlayerMovementController.RunModeChanged += OnRunModeChangedHandler;
                HandsController.gameObject.SetActive(true);
                // The attack button view is fetched before OnControllerEnable, so overrides can
                // use it.
                _attackButtonView = Player.PlayerUiController.GameScreenView.ActionButtons.AttackButton;
                OnControllerEnable();
                IsEnabled = true;
            }
        }
        public void DisableController()
        {
            // The guard makes a second disable do nothing. Otherwise the handler would be removed
            // twice and the hooks rerun.
            if (IsEnabled)
            {
                Player.PlayerMovementController.RunModeChanged -= OnRunModeChangedHandler;
                HandsController.ClearHands();
                SelectedItem = ItemHolder.ItemHolderNull;
                HandsController.gameObject.SetActive(false);
                OnControllerDisable();
                IsEnabled = false;
                Player.PlayerEquipmentController.EnableAutoAim(false);
                Player.PlayerEquipmentController.EnableAutoAimButton(false);
            }
        }
        protected void ReduceItemAmount(int amount)
        {
            // For example, amount 3 minus 1 leaves 2 and keeps the item. Amount 1 minus 1 reaches
            // 0, so the selection becomes the null holder and the active quick slot view is
            // cleared. The quick slots are then notified and the player switches to empty hands.
            SelectedItem.Amount -= amount;
            if (SelectedItem.Amount <= 0)
            {
                SelectedItem = ItemHolder.ItemHolderNull;
                Player.PlayerUiController.GameScreenView.QuickSlotsPanel.ActiveSlotView = null;
            }
            Player.GlobalPlayer.InventoryController.PlayerInventory.QuickSlots.NotifyChanged();
            
            if (SelectedItem == ItemHolder.ItemHolderNull)
            {
                EquipmentController.SetEmptyHands();
            }
        }

        /// <summary>
        /// The input hooks below are empty here. Each item controller overrides only the ones its
        /// item handles.
        /// </summary>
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

        /// <summary>
        /// Reached through the run-mode subscription, which exists only while the controller is
        /// enabled.
        /// </summary>
        public virtual void OnRunModeChanged(bool runMode)
        {
        }

        protected virtual void OnItemWasSelected(ItemHolder itemHolder)
        {
            // By default a selected item shows the punch icon on the attack button.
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

        void OnDestroy()
        {
            // Each link is null-checked before unsubscribing, so destroying a controller that
            // never initialized or never subscribed does nothing.
            if (Player != null && Player.PlayerMovementController != null && Player.PlayerMovementController.RunModeChanged != null) Player.PlayerMovementController.RunModeChanged -= OnRunModeChangedHandler;
        }

        /// <summary>
        /// This base never invokes onCompleteAnimation.
        /// </summary>
        public virtual void ManualAimChanged(bool manualAimMode, System.Action onCompleteAnimation)
        {
            
        }
    }
}
