/*
 * Displays one item holder slot and handles touch input on it: selection, drag and drop between
 * slots, and long-tap tooltips. A click publishes ItemHolderSelected on the event bus, which every
 * subscribed slot receives to colour its background, and it loads the slot into the player's item
 * actions widget. Dragging hides the item here and moves a temporary InventoryDraggableItem copy;
 * dropping onto another slot view stacks or swaps items, or opens MoveToInventoryPanel to split a
 * stack. A long tap shows a tooltip and sets _wasLongTap, which blocks drag and drop and swallows
 * the next click.
 */
using System;
using System.Collections.Generic;
using Controllers;
using Controllers.InventoryData;
using Controllers.MainManagers.EventBus;
using Controllers.MainManagers.EventBus.Messages;
using Controllers.World.Base;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UI.GameUi.HUD;
using UI.UiHelpScripts;
using UI.UiHelpScripts.LongTap;
using UI.UiHelpScripts.Tooltips;
using UnityEngine;
using Utility;
using Models.Items;

namespace UI.GameUi.GameInventory
{
    /// <summary>
    /// Represents slot in inventory. Can be inventory with items(item holder)
    /// </summary>
    [RequireComponent(typeof(UILongTap))]
    public class ItemHolderSlotViewController : UiBaseWidget, ISubscriber, ICanUiLongTap
    {
        /// <summary>
        /// When set, this slot refuses items dropped on it. An occupied slot also refuses to swap
        /// with a source slot that has it set.
        /// </summary>
        public bool LockedOnDrop;
        /// <summary>
        /// True while this slot's item is being dragged. It blocks long taps and makes
        /// OnWidgetDisable end the drag.
        /// </summary>
        public bool LockedOnDrag;

        [Header("Widgets")]
        public UISprite ItemIcon;
        public UISprite Background;
        public UILabel ItemAmountLabel;
        public ItemConditionLineWidget ItemConditionWidget;
        public ItemCategoryIconWidget ItemCategoryWidget;
        [Header("Requirement")]
        public string SlotRequirementType;
        public UISprite RequirementIcon;
        
        public Color UnselectedColor;
        public Color SelectedColor;

        public ItemHolderSlot ItemHolderSlot { get; protected set; }
        /// <summary>
        /// Reads and writes go straight through to the bound ItemHolderSlot, so SetItemHolderSlot
        /// has to be called before UpdateView or any drag handling.
        /// </summary>
        public virtual ItemHolder ItemHolder
        {
            get { return ItemHolderSlot.PlacedItem; }
            set { ItemHolderSlot.SetItem(value, true); }
        }

        /// <summary>
        /// Set by OnLongTap and cleared by the next OnLongTapStart or by the click that follows the
        /// long tap.
        /// </summary>
        protected bool _wasLongTap;
        protected InventoryDraggableItem _dragObject;
        /// <summary>
        /// Icon height captured at initialization, so every redraw resizes new sprites to the
        /// designed height.
        /// </summary>
        protected int _startImageHeight;
        protected int _startRequirementImageHeight;
        protected SlotRequirementTemplate _slotRequirement;
        /// <summary>
        /// Taken from the UI root at initialization and used to convert drag deltas into local
        /// units.
        /// </summary>
        private float _pixelSizeAdjust;
        private TweenerCore<Color, Color, ColorOptions> _longTapAnimation;
        private UIbaseTooltip _showedTooltip;

        protected override void OnInitialize()
        {
            _startImageHeight = ItemIcon.height;
            _pixelSizeAdjust = GameManager.DisplayManager.UIRoot.pixelSizeAdjustment;
            if (ItemConditionWidget != null)
            {
                ItemConditionWidget.Initialize();
                ItemConditionWidget.Disable(false);
            }
                
            if (ItemCategoryWidget != null)
            {
                ItemCategoryWidget.Initialize();
                ItemCategoryWidget.Disable(false);
            }

            // Slot views with a requirement type show the requirement icon while empty and accept
            // only items that pass the template's check.
            if (!string.IsNullOrEmpty(SlotRequirementType))
            {
                _startRequirementImageHeight = RequirementIcon.height;
                _slotRequirement = SlotRequirementTemplate.GetTemplate(SlotRequirementType);
                GameHelper.SetSprite(RequirementIcon, _slotRequirement.Icon);
                GameHelper.SetSpriteSizeByHeight(RequirementIcon, _startRequirementImageHeight, _startRequirementImageHeight);
            }

            UnselectedColor = Models.StaticData.GameColorSchemesData.GetColor("item_holder_unselected");
            SelectedColor = Models.StaticData.GameColorSchemesData.GetColor("item_holder_selected");

            // Also subscribed again in OnWidgetEnable and unsubscribed in OnWidgetDisable and
            // OnDestroy, so only active slots react to selection.
            EventBus.Instance.Subscribe(Topic.ItemHolderSelected, this);
            UIEventListener.Get(gameObject).onClick += OnSlotClicked;
        }

        public virtual void SetItemHolderSlot(ItemHolderSlot itemHolderSlot)
        {
            ItemHolderSlot = itemHolderSlot;
        }

        public virtual void UpdateView()
        {
            // An occupied slot hides the requirement icon and shows the item icon, condition and
            // category; an empty slot shows the requirement icon instead.
            if (ItemHolder != ItemHolder.ItemHolderNull)
            {
                if (RequirementIcon != null)
                    RequirementIcon.gameObject.SetActive(false);

                if (ItemConditionWidget != null)
                    ItemConditionWidget.UpdateView(ItemHolder);

                if (ItemCategoryWidget != null)
                    ItemCategoryWidget.UpdateView(ItemHolder);

                ItemIcon.enabled = true;
                GameHelper.SetSprite(ItemIcon, ItemHolder.Item.BaseProperties.Icon);
                GameHelper.SetSpriteSizeByHeight(ItemIcon, _startImageHeight, _startImageHeight);
                // Non-stackable items show no count, while a stackable holder of 12 shows "12".
                ItemAmountLabel.text = !ItemHolder.Item.BaseProperties.IsStackable ? string.Empty : ItemHolder.Amount.ToString();
            }
            else
            {
                if (RequirementIcon != null)
                    RequirementIcon.gameObject.SetActive(true);
                ClearSlotView();
            }
        }

        private void OnDragStart()
        {
            // Empty slots, and slots that were just long-tapped, do not start a drag.
            if (ItemHolder == ItemHolder.ItemHolderNull || !CanDrag())
                return;

            LockedOnDrag = true;
            if (_longTapAnimation != null)
            {
                // Killing with completion fires the tween's OnComplete, which returns the
                // background to the unselected colour.
                _longTapAnimation.Kill(true);
            }

            // The actions widget is cleared and the source slot is drawn as empty while its item
            // travels with the drag copy; OnDragEnd redraws the slot.
            ClearItemInfoData();
            ClearSlotView();
            InstantiateDragObject();
        }

        private void InstantiateDragObject()
        {
            // The copy is created as a child of this slot at its local origin with unit scale, so
            // it starts exactly over the slot.
            GameObject draggableObject = AssetResourcesManager.AddChildFromReference(gameObject, "InventoryDraggableItem");
            _dragObject = draggableObject.GetComponent<InventoryDraggableItem>();
            _dragObject.Init(ItemHolderSlot);
            _dragObject.CachedTransform.localPosition = Vector3.zero;
            _dragObject.CachedTransform.localScale = Vector3.one;
        }

        private void ClearSlotView()
        {
            ItemIcon.enabled = false;
            ItemAmountLabel.text = string.Empty;
            Background.color = UnselectedColor;

            if (ItemCategoryWidget != null)
                ItemCategoryWidget.Disable(false);

            if (ItemConditionWidget != null)
                ItemConditionWidget.Disable(false);
        }

        private void OnDrag(Vector2 delta)
        {
            if (ItemHolder == ItemHolder.ItemHolderNull || !CanDrag())
                return;

            if (!_wasLongTap)
            {
                Vector3 localPosition = _dragObject.CachedTransform.localPosition;
                // For example, with a pixel size adjustment of 2, a delta of (5, -3) moves the
                // copy by (10, -6) in local units.
                localPosition.x += delta.x * _pixelSizeAdjust;
                localPosition.y += delta.y * _pixelSizeAdjust;
                _dragObject.CachedTransform.localPosition = localPosition;
            }
        }

        private void OnDragEnd()
        {
            // После перемещения меняет размеры, поэтому вконце задаем ей первоначальный размер
            if (!_wasLongTap)
            {
                // The drag copy is removed whether or not a drop happened; UpdateView then shows
                // whatever the slot now holds.
                if (_dragObject != null)
                    Destroy(_dragObject.gameObject);
                UpdateView();
                LockedOnDrag = false;
            }
        }

        private void OnDrop(GameObject go)
        {
            if (LockedOnDrop)
                return;
            if (_wasLongTap)
                return;

            // go is the slot view being dragged onto this one. Only an occupied, draggable slot
            // view is accepted as the source.
            ItemHolderSlotViewController otherSlot = go.GetComponent<ItemHolderSlotViewController>();
            if (otherSlot != null &&
                otherSlot.ItemHolder != ItemHolder.ItemHolderNull &&
                otherSlot.CanDrag())
            {
                // A swap would put this slot's item into the source slot, so the drop is refused
                // when the source rejects drops.
                if (ItemHolder != ItemHolder.ItemHolderNull && otherSlot.LockedOnDrop)
                    return;
                AnotherSlotDropped(otherSlot);
            }
        }

        /// <summary>
        /// Shows "move to" panel or just swap or stack slot data
        /// </summary>
        /// <param name="slotViewContr"></param>
        protected virtual void AnotherSlotDropped(ItemHolderSlotViewController slotViewContr)
        {
            if (!string.IsNullOrEmpty(SlotRequirementType))
            {
                // Only the item's first name is checked against the requirement. A failing item
                // triggers a localized log message, and nothing moves.
                if (_slotRequirement.Check(slotViewContr.ItemHolder.Item.Names[0]))
                {
                    MoveFromAnotherInventory(slotViewContr);
                }
                else
                {
                    GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.ShowLogText(Localization.Get("ui-slot_requierement_false"));
                }
            }
            else
            {
                MoveFromAnotherInventory(slotViewContr);
            }
        }

        protected void MoveFromAnotherInventory(ItemHolderSlotViewController slotViewContr)
        {
            // Splitting is offered only when moving more than one item into an empty slot. For
            // example, dropping a stack of 5 on an empty slot opens the panel, while a single
            // item, or any drop on an occupied slot, swaps or stacks at once.
            if (slotViewContr.ItemHolder.Amount > 1 && ItemHolderSlot.IsFree())
            {
                MoveToInventoryPanel panel = GameManager.DisplayManager.ShowPanelView("MoveToInventoryPanel") as MoveToInventoryPanel;
                panel.SetData(slotViewContr, this);
            }
            else
            {
                InventoryController.SwapOrStackSlots(slotViewContr.ItemHolderSlot, ItemHolderSlot);
                // Both views are redrawn directly, because the swap or stack changes two slots at
                // once.
                slotViewContr.UpdateView();
                UpdateView();
            }
        }

        private void ClearItemInfoData()
        {
            // Starting a drag also empties the player's item actions widget, so it does not keep
            // acting on the item being moved.
            Background.color = UnselectedColor;
            var playerInventoryWidget = GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel.ActionsWithItemsWidget;
            if (playerInventoryWidget != null)
                playerInventoryWidget.SetInventorySlot(null, false);
        }

        private void OnDestroy()
        {
            UIEventListener.Get(gameObject).onClick -= OnSlotClicked;
            EventBus.Instance.Unsubscribe(Topic.ItemHolderSelected, this);
        }

        protected override void OnWidgetDisable()
        {
            // Disabling mid-drag runs OnDragEnd, so the drag copy is destroyed and LockedOnDrag is
            // released.
            if (LockedOnDrag)
                OnDragEnd();
            EventBus.Instance.Unsubscribe(Topic.ItemHolderSelected, this);
        }

        protected override void OnWidgetEnable()
        {
            EventBus.Instance.Subscribe(Topic.ItemHolderSelected, this);
        }

        #region EventBusEvents
        public virtual void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            // Empty slots keep their background unchanged on selection messages.
            if (ItemHolder == ItemHolder.ItemHolderNull)
                return;
            if (baseMessage.MessageType == Topic.ItemHolderSelected)
            {
                ItemHolderSelectedMessage message = baseMessage as ItemHolderSelectedMessage;
                if (message != null)
                    Background.color = message.SelectedItemHolder.Equals(this) ? SelectedColor : UnselectedColor;
            }
        }
        #endregion

        #region LongTapEvents
        public void OnLongTapStart(float longClickDuration)
        {
            // Each new press clears the flag left by a previous long tap.
            _wasLongTap = false;
            if (CanLongTap() && ItemHolder != ItemHolder.ItemHolderNull && !LockedOnDrag)
            {
                // The background fades toward the selected colour over the long-tap duration as
                // feedback, then snaps back to unselected when the fade finishes.
                _longTapAnimation = DOTween.To(() => Background.color, value => Background.color = value, SelectedColor, longClickDuration)
                    .OnComplete(() => Background.color = UnselectedColor);
            }
        }

        public void OnLongTapCanceled()
        {
            if (CanLongTap() && ItemHolder != ItemHolder.ItemHolderNull && !LockedOnDrag)
            {
                // Completing the tween restores the unselected colour, and any tooltip opened by
                // the tap is hidden.
                _longTapAnimation.Kill(true);
                if (_showedTooltip != null)
                    _showedTooltip.Disable(true);
            }
        }

        public void OnLongTap(GameObject go)
        {
            if (CanLongTap() && ItemHolder != ItemHolder.ItemHolderNull && !LockedOnDrag)
            {
                // From here until the next click, CanDrag is false, and drag, drop and drag end
                // are ignored.
                _wasLongTap = true;
                VibratorWrapper.Vibrate(0.05f);
                // The tooltip receives the item holder, and the world position of this slot's root
                // widget under the key parentLocalCorners.
                _showedTooltip = Controllers.GameManager.Instance.DisplayManager.ShowTooltip(UiTooltipType.Inventory,
                    new Dictionary<string, object> { { "TooltipModel", ItemHolder },
                        { "parentLocalCorners", this.Root.GetComponent<UIWidget>().cachedTransform.position} });
            }
        }
        #endregion

        /// <summary>
        /// Handle slot click.
        /// </summary>
        /// <param name="go"></param>
        protected void OnSlotClicked(GameObject go)
        {
            // The click that ends a long tap is consumed here, so it neither selects the slot nor
            // changes the actions widget.
            if (_wasLongTap)
            {
                _wasLongTap = false;
                return;
            }

            EventBus.Instance.Publish(Topic.ItemHolderSelected, new ItemHolderSelectedMessage(this));

            // Заполняем виджет действий с предметами
            var playerInventoryWidget = GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel.ActionsWithItemsWidget;
            // The widget is updated only when it holds a different slot, so repeated clicks do not
            // reset it.
            if (playerInventoryWidget != null && playerInventoryWidget.GetCurrentInventorySlot() != ItemHolderSlot)
                playerInventoryWidget.SetInventorySlot(ItemHolderSlot, false);
        }

        /// <summary>
        /// Overridable so derived slot views can forbid dragging; by default, only a preceding long
        /// tap does.
        /// </summary>
        public virtual bool CanDrag()
        {
            return !_wasLongTap;
        }


        /// <summary>
        /// Overridable so derived slot views can turn long taps off.
        /// </summary>
        public virtual bool CanLongTap()
        {
            return true;
        }
    }
}
