/*
 * Routes gameplay feedback to the current gameplay screen view and shows a level-up dialog.
 * Initialize takes the active screen view from the display manager as a GamePlayScreenView,
 * finishes its setup and subscribes to player level updates. Every other method dereferences
 * GameScreenView, so Initialize must run first. The log, dropped-item and damage texts all end in
 * the same ResourceIncomeWidget.SetData call, and they differ only in which arguments they fill.
 */
namespace Assets.Scripts.UI.GameUi.HUD
{
    using System.Collections.Generic;
    using Controllers;
    using Controllers.MainManagers.EventBus;
    using Controllers.MainManagers.EventBus.Messages;
    using Controllers.World.Base;
    using Controllers.World.BaseBuildings;
    using Models.Items;
    using UnityEngine;

    public class PlayerUiController : MonoBehaviour,ISubscriber
    {
        public PlayerUiController()
        {
        }

        public GamePlayScreenView GameScreenView { get; private set; }

        public void Initialize()
        {
            GameScreenView =
                GameManager.Instance.DisplayManager.GetCurrentScreenView() as GamePlayScreenView;
            GameScreenView.InitializeAfterPlayerVC();
            EventBus.Instance.Subscribe(Topic.PlayerLevelUpdate,this);
        }

        public void SetCenterInfoText(string textStr)
        {
            GameScreenView.InteractiveObjectHint.SetText(textStr);
        }

        public void ShowLogText(string textStr)
        {
            // Passes empty strings for the sprite and amount, so the income widget shows only the
            // text in its name slot.
            GameScreenView.ResourceIncomeWidget.SetData(string.Empty, string.Empty, textStr);
        }

        public void ShowItemAddedText(ItemHolder itemHolderAdded)
        {
            GameScreenView.ResourceIncomeWidget.SetItem(itemHolderAdded);
        }

        public void ShowItemDroppedText(string spriteName, string amountLabelText, string nameLabelText)
        {
            GameScreenView.ResourceIncomeWidget.SetData(spriteName, amountLabelText, nameLabelText);
        }

        public void ShowDamageWidgetText(string spriteName, string amountLabelText, string nameLabelText)
        {
            GameScreenView.ResourceIncomeWidget.SetData(spriteName, amountLabelText, nameLabelText);
        }

        public void ShowBaseBuildingInfo(BaseBuilding building)
        {
            GameScreenView.BaseBuildingStateInfoView.RefreshBuildingState(building);
        }


        /// <summary>
        /// Switches the construction help buttons between their Enable and Disable states according
        /// to the flag.
        /// </summary>
        public void EnableConstructionHelpButtons(bool enableButtons)
        {
            if (enableButtons)
            {
                GameScreenView.ConstructionButtons.Enable();
            }
            else
            {
                GameScreenView.ConstructionButtons.Disable();
            }
        }

        public void ShowDamageEffect()
        {
            GameScreenView.UiScreenEffects.ShowDamageEffect();
        }

        public void UpdateGetItemButton(ItemBase item)
        {
            GameScreenView.ActionButtons.UpdateGetItemButton(item);
        }

        public void EnableWorkbenchMarker(bool needEnable)
        {
            GameScreenView.CraftViewHud.WorkbenchMarker.SetActive(needEnable);
        }

        public void EnableNoConstructionMarker(bool needEnable)
        {
            GameScreenView.NoConstructionGo.SetActive(needEnable);
        }

        #region ISubscriber

        /// <summary>
        /// Shows the level-up dialog only while the player reports being in a safe place; otherwise
        /// the update passes without any UI. The cast to PlayerLevelUpdateMessage relies on this
        /// subscriber being registered only for the PlayerLevelUpdate topic in Initialize. The
        /// dialog reads the new level under the "new_level" key.
        /// </summary>
        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player.IsPlayerInSafe())
            {
                GameManager.Instance.DisplayManager.ShowDialogView("LevelUpDialog", new Dictionary<string, object>()
                {
                    {"new_level",((PlayerLevelUpdateMessage) baseMessage).CurrentLevel }
                });
            }
        }

        #endregion
    }  
}
