/*
 * Base view for any ItemHolderSlot. It draws the item's icon, stack amount, condition bar and
 * category icon, and it handles NGUI drag-and-drop, click selection and long-tap tooltips. During
 * a drag, OnDragStart blanks the slot and spawns a draggable item, OnDrag moves it by the scaled
 * delta, and OnDragEnd destroys it and redraws. The slot under the pointer receives OnDrop and
 * moves items through AnotherSlotDropped, either directly or through MoveToInventoryPanel.
 * Selection goes through the EventBus, where each occupied slot recolors its background for the
 * selected sender. The _wasLongTap flag links the input handlers: after a long tap, dragging,
 * dropping and the next click are suppressed.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.MainManagers.EventBus;
using Assets.Scripts.Controllers.MainManagers.EventBus.Messages;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.FactoryManager;
using Assets.Scripts.Models.StaticData;
using Assets.Scripts.UI.GameUi.HUD;
using Assets.Scripts.UI.UiHelpScripts;
using Assets.Scripts.UI.UiHelpScripts.LongTap;
using Assets.Scripts.UI.UiHelpScripts.Tooltips;
using Assets.Scripts.Utility;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    using DG.Tweening;
    using UnityEngine;

    [RequireComponent(typeof(UILongTap))]
    public class ItemHolderSlotViewController : UiBaseWidget, ISubscriber, ICanUiLongTap
    {
        /// <summary>
        /// When true, this slot ignores drops; when it is the dragged source and the target is
        /// occupied, the drop is also refused.
        /// </summary>
        public bool LockedOnDrop;
        /// <summary>
        /// True from OnDragStart until OnDragEnd; it blocks long taps, and OnWidgetDisable uses it
        /// to end a drag in progress.
        /// </summary>
        public bool LockedOnDrag;

        public ItemHolderSlot ItemHolderSlot { get; protected set; }
        /// <summary>
        /// Reads and writes go straight to the slot's PlacedItem; the setter passes true as
        /// SetItem's second argument.
        /// </summary>
        public virtual ItemHolder ItemHolder
        {
            get { return ItemHolderSlot.PlacedItem; }
            set { ItemHolderSlot.SetItem(value, true);  }
        }

        [Header("Widgets")]
        public UISprite ItemIcon;
        public UISprite Background;
        public UILabel ItemAmountLabel;
        public ItemConditionLineWidget ItemConditionWidget;
        public ItemCategoryIconWidget ItemCategoryWidget;

        /// <summary>
        /// Read only in OnInitialize to load the template, so a type set later must also set
        /// _slotRequirement, as InventorySlotViewController does.
        /// </summary>
        [Header("Requirement")] [SerializeField] public string SlotRequirementType;
        [SerializeField] public UISprite RequirementIcon;

        public Color UnselectedColor;
        public Color SelectedColor;

        /// <summary>
        /// Set by OnLongTap and cleared by the next click or the next OnLongTapStart; while set,
        /// CanDrag is false and OnDragEnd and OnDrop do nothing.
        /// </summary>
        protected bool _wasLongTap;
        protected InventoryDraggableItem _dragObject;
        /// <summary>
        /// The prefab's icon height is cached so each redraw sizes the icon from the original
        /// height rather than from the last resized height.
        /// </summary>
        protected int _startImageHeight;
        protected int _startRequirementImageHeight;
        protected SlotRequirementTemplate _slotRequirement;
        /// <summary>
        /// UIRoot pixel size adjustment, used to convert screen drag deltas into local UI units.
        /// </summary>
        private float _pixelSizeAdjust;
        /// <summary>
        /// Background color tween that runs during a long press.
        /// </summary>
        private DG.Tweening.Core.TweenerCore<Color, Color, DG.Tweening.Plugins.Options.ColorOptions>  _longTapAnimation;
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

            // The requirement icon is set up only when the type was set in the inspector before
            // initialization.
            if (!string.IsNullOrEmpty(SlotRequirementType))
            {
                _startRequirementImageHeight = RequirementIcon.height;
                _slotRequirement = SlotRequirementTemplate.GetTemplate(SlotRequirementType);
                RequirementIcon.spriteName = _slotRequirement.Icon;
                GameHelper.SetSpriteSizeByHeight(RequirementIcon, _startRequirementImageHeight, _startRequirementImageHeight);
            }

            // Colors from the color scheme overwrite the inspector values.
            UnselectedColor = GameColorSchemesData.GetColor("item_holder_unselected");
            SelectedColor = GameColorSchemesData.GetColor("item_holder_selected");
            // Subscription is also removed and restored by OnWidgetDisable and OnWidgetEnable, so
            // disabled slots do not recolor.
            EventBus.Instance.Subscribe(Topic.ItemHolderSelected, this);

            UIEventListener.Get(gameObject).onClick += OnSlotClicked;
        }

        public virtual void SetItemHolderSlot(ItemHolderSlot itemHolderSlot)
        {
            ItemHolderSlot = itemHolderSlot;
        }

        /// <summary>
        /// An occupied slot hides the requirement icon and draws the item; an empty slot shows the
        /// requirement icon and clears its contents.
        /// </summary>
        public virtual void UpdateView()
        {
            if (this.ItemHolder != ItemHolder.ItemHolderNull)
            {
                if (RequirementIcon != null)
                {
                    RequirementIcon.gameObject.SetActive(false);
                }

                if (ItemConditionWidget != null)
                {
                    ItemConditionWidget.UpdateView(this.ItemHolder);
                }

                if (ItemCategoryWidget != null)
                {
                    ItemCategoryWidget.UpdateView(this.ItemHolder);
                }

                ItemIcon.enabled = true;
                ItemIcon.spriteName = this.ItemHolder.Item.BaseProperties.Icon;
                GameHelper.SetSpriteSizeByHeight(ItemIcon, _startImageHeight, _startImageHeight);
                // The amount appears only for stackable items; for example, a stack of 5 shows
                // "5", while a single non-stackable item shows nothing.
                ItemAmountLabel.text = this.ItemHolder.Item.BaseProperties.IsStackable ? this.ItemHolder.Amount.ToString() : string.Empty;
            }
            else
            {
                if (RequirementIcon != null)
                {
                    RequirementIcon.gameObject.SetActive(true);
                }

                ClearSlotView();
            }
        }

        /// <summary>
        /// NGUI drag-start message; it ignores empty slots and slots still flagged by a long tap.
        /// </summary>
        void OnDragStart()
        {
            if (this.ItemHolder == ItemHolder.ItemHolderNull || !CanDrag())
                return;

            LockedOnDrag = true;

            if (_longTapAnimation != null)
            {
                // Kill(true) completes the tween, so its OnComplete resets the background to the
                // unselected color.
                _longTapAnimation.Kill(true);
            }

            // The info widget is cleared and the slot blanked, so the item appears lifted out
            // while the draggable copy follows the pointer.
            ClearItemInfoData();
            ClearSlotView();
            InstantiateDragObject();
        }

        /// <summary>
        /// The draggable item is a child of this slot, starting at its local origin with unit
        /// scale, and is bound to this slot.
        /// </summary>
        private void InstantiateDragObject()
        {
            GameObject dragItemGO = AssetResourcesManager.AddChildFromReference(gameObject, "InventoryDraggableItem");
            _dragObject = dragItemGO.GetComponent<InventoryDraggableItem>();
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
            {
                ItemCategoryWidget.Disable(false);
            }

            if (ItemConditionWidget != null)
            {
                ItemConditionWidget.Disable(false);
            }
        }

        /// <summary>
        /// Each delta is scaled into UI units; for example, a delta of (10, -4) with an adjustment
        /// of 2 moves the draggable by (20, -8).
        /// </summary>
        void OnDrag(Vector2 delta)
        {
            if (this.ItemHolder == ItemHolder.ItemHolderNull || !CanDrag())
                return;

            if (!_wasLongTap)
            {
                var pos = _dragObject.CachedTransform.localPosition;
                pos.x += delta.x * _pixelSizeAdjust;
                pos.y += delta.y * _pixelSizeAdjust;
                _dragObject.CachedTransform.localPosition = pos;
            }
        }

        /// <summary>
        /// Redrawing restores the slot's icon, or shows its new contents if a drop moved the item.
        /// </summary>
        void OnDragEnd()
        {
            if (!_wasLongTap)
            {
                if (_dragObject != null)
                {
                    Destroy(_dragObject.gameObject);
                }

                UpdateView();
                LockedOnDrag = false;
            }
        }

        /// <summary>
        /// NGUI drop message on the target slot; go is the dragged source slot's object.
        /// </summary>
        void OnDrop(GameObject go)
        {
            if (LockedOnDrop || _wasLongTap)
            {
                return;
            }

            var slot = go.GetComponent<ItemHolderSlotViewController>();
            if (slot != null && (slot.ItemHolder != ItemHolder.ItemHolderNull && slot.CanDrag()))
            {
                // An occupied target does not accept an item from a source slot locked on drop.
                if (ItemHolder != ItemHolder.ItemHolderNull && slot.LockedOnDrop)
                {
                    return;
                }

                AnotherSlotDropped(slot);
            }
        }

        /// <summary>
        /// The first click after a long tap is swallowed and clears the flag; any other click
        /// broadcasts the selection and points the actions widget at this slot.
        /// </summary>
        protected void OnSlotClicked(GameObject go)
        {
            if (_wasLongTap)
            {
                _wasLongTap = false;
                return;
            }

            EventBus.Instance.Publish(Topic.ItemHolderSelected, new ItemHolderSelectedMessage(this));

            var actionsWithItemsWidget = GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel.ActionsWithItemsWidget;
            if (actionsWithItemsWidget != null && actionsWithItemsWidget.GetCurrentInventorySlot() != ItemHolderSlot)
            {
                actionsWithItemsWidget.SetInventorySlot(ItemHolderSlot, false);
            }
        }

        /// <summary>
        /// Slots with a requirement check the dropped item's first name against the template and
        /// show a localized log message instead of moving when the check fails.
        /// </summary>
        protected virtual void AnotherSlotDropped(ItemHolderSlotViewController slotViewContr)
        {
            if (!string.IsNullOrEmpty(SlotRequirementType))
            {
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

        /// <summary>
        /// A stack of more than 1 dropped on a free slot opens MoveToInventoryPanel to pick an
        /// amount; for example, 10 into an empty slot opens the dialog, while 10 onto an occupied
        /// slot, or 1 anywhere, swaps or stacks at once.
        /// </summary>
        protected void MoveFromAnotherInventory(ItemHolderSlotViewController slotViewContr)
        {
            if (slotViewContr.ItemHolder.Amount > 1 && ItemHolderSlot.IsFree())
            {
                var movePanel = GameManager.DisplayManager.ShowPanelView("MoveToInventoryPanel") as MoveToInventoryPanel;
                movePanel.SetData(slotViewContr, this);
            }
            else
            {
                InventoryController.SwapOrStackSlots(slotViewContr.ItemHolderSlot, ItemHolderSlot);
                // Both views are redrawn because both slots may have changed.
                slotViewContr.UpdateView();
                UpdateView();
            }            
        }

        /// <summary>
        /// Resets this slot's background and detaches the actions widget from any slot.
        /// </summary>
        private void ClearItemInfoData()
        {
            Background.color = UnselectedColor;
            var actionsWithItemsWidget = GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel.ActionsWithItemsWidget;
            if (actionsWithItemsWidget != null)
            {
                actionsWithItemsWidget.SetInventorySlot(null, false);
            }
        }

        void OnDestroy()
        {
            UIEventListener.Get(gameObject).onClick -= OnSlotClicked;
            EventBus.Instance.Unsubscribe(Topic.ItemHolderSelected, this);
        }

        /// <summary>
        /// Ending a drag here makes sure the draggable is destroyed and the slot redrawn if the
        /// widget is hidden mid-drag.
        /// </summary>
        protected override void OnWidgetDisable()
        {
            if (LockedOnDrag)
            {
                OnDragEnd();
            }

            EventBus.Instance.Unsubscribe(Topic.ItemHolderSelected, this);
        }

        protected override void OnWidgetEnable()
        {
            EventBus.Instance.Subscribe(Topic.ItemHolderSelected, this);
        }

        /// <summary>
        /// Empty slots ignore selection messages; an occupied slot uses the selected color only
        /// when it is the sender.
        /// </summary>
        public virtual void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (ItemHolder == ItemHolder.ItemHolderNull)
            {
                return;
            }
            if (baseMessage.MessageType == Topic.ItemHolderSelected)
            {
                var message = baseMessage as ItemHolderSelectedMessage;
                if (message != null)
                {
                    Background.color = !message.SelectedItemHolder.Equals(this) ? UnselectedColor : SelectedColor;
                }
            }
        }

        /// <summary>
        /// The background fades toward the selected color over the long-press duration and snaps
        /// back to unselected once the fade completes.
        /// </summary>
        public void OnLongTapStart(float longClickDuration)
        {
            _wasLongTap = false;

            if (CanLongTap() && ItemHolder != ItemHolder.ItemHolderNull && !LockedOnDrag)
            {
                _longTapAnimation = DOTween.To(() => { return Background.color; }, value => { Background.color = value; }, SelectedColor, longClickDuration).OnComplete(()=>
                {
                    Background.color = UnselectedColor;
                });
            }
        }

        /// <summary>
        /// Completing the tween through Kill(true) restores the unselected color, and any open
        /// tooltip is hidden.
        /// </summary>
        public void OnLongTapCanceled()
        {
            if (CanLongTap() && ItemHolder != ItemHolder.ItemHolderNull && !LockedOnDrag)
            {
                _longTapAnimation.Kill(true);
                if (_showedTooltip != null)
                {
                    _showedTooltip.Disable(true);
                }
            }
        }

        /// <summary>
        /// Setting _wasLongTap suppresses the click and drag that follow the press; the tooltip
        /// receives the item holder and the root widget's world position.
        /// </summary>
        public void OnLongTap(GameObject go)
        {
            if (CanLongTap() && ItemHolder != ItemHolder.ItemHolderNull && !LockedOnDrag)
            {
                _wasLongTap = true;
                VibratorWrapper.Vibrate(0.05f);
                _showedTooltip = Assets.Scripts.Controllers.GameManager.Instance.DisplayManager.ShowTooltip(UiTooltipType.ItemTooltip, new Dictionary<string, object>{{"TooltipModel", ItemHolder}, {"parentLocalCorners", this.Root.GetComponent<UIWidget>().cachedTransform.position}});
            }
        }

        /// <summary>
        /// Overridable hooks; by default a slot can be dragged unless a long tap just happened, and
        /// can always be long-tapped.
        /// </summary>
        public virtual bool CanDrag()
        {
            return !_wasLongTap;
        }

        public virtual bool CanLongTap()
        {
            return true;
        }
    }
}
