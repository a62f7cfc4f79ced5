/*
 * Lists the player's inbox inventory as a vertical, scrollable grid of slot views. OnInitialize
 * takes the inbox from the global player controller and hands it to SetInventory. SetInventory
 * moves the change subscription onto that inventory, sizes the list of views to its MaxSlotsAmount
 * and redraws them. Every change event and every OnShow redraws the slots, and the view list is
 * grown or trimmed first when its count no longer matches. The scroll bar is wired at
 * initialization and restyled shortly after each enable.
 */
using System.Collections;
using System.Collections.Generic;
using Controllers;
using Controllers.InventoryData;
using Controllers.Map;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
    public class PlayerInboxPanel : UiBasePanelView
    {
        [SerializeField] private UIGrid _slotsGrid;
        [SerializeField] private UIScrollView _scrollView;
        [SerializeField] private UIScrollBar _scrollBar;
        private Inventory _inboxInventory;
        /// <summary>
        /// Index i in this list shows inventory slot i. RoundSlotViewsCountToInventory keeps that
        /// pairing by adding and removing views only at the end.
        /// </summary>
        private List<InventorySlotViewController> _slotViews = new List<InventorySlotViewController>();

        protected override void OnInitialize()
        {
            GlobalPlayerController playerController = GameManager.Instance.DataManager.MainGameLogic.GlobalWorldController.PlayerController;
            SetInventory(playerController.InboxController.GetInventory());
            _scrollView.verticalScrollBar = _scrollBar;
            _scrollView.OnScrollBar();
            _scrollView.showScrollBars = UIScrollView.ShowCondition.Always;
            InitScrollBar();
        }


        protected override void OnShow()
        {
            UpdateSlotViews();
        }

        private void InitScrollBar()
        {
            _scrollBar.value = 1f;
            _scrollBar.alpha = 1f;

            // Widens the scroll bar thumb's collider to 60 units on x and keeps its other
            // dimensions.
            BoxCollider bc = _scrollBar.foregroundWidget.GetComponent<BoxCollider>();
            Vector3 size = bc.size;
            size.x = 60f;
            bc.size = size;
        }

        private void SetInventory(Inventory inboxInventory)
        {
            // Removes the handler from any previous inventory first, so swapping inventories
            // leaves no old subscription behind.
            UnsubscribeFromInventory();
            _inboxInventory = inboxInventory;
            _inboxInventory.OnChange += OnInventoryChange;
            RoundSlotViewsCountToInventory();
            UpdateSlotViews();
        }

        private void OnInventoryChange()
        {
            UpdateSlotViews();
        }

        private void UnsubscribeFromInventory()
        {
            if (_inboxInventory != null)
            {
                _inboxInventory.OnChange -= OnInventoryChange;
            }
        }
        
        private void RoundSlotViewsCountToInventory()
        {
            // A missing inventory, or one with zero slots, leaves no views at all.
            if (_inboxInventory == null || _inboxInventory.MaxSlotsAmount == 0)
            {
                ClearSlotViews();
                return;
            }

            // A positive value means there are too many views. For example, 8 views for 5 slots
            // gives 3, and the last three are destroyed. 5 views for 8 slots gives -3, and three
            // views are created for slots 5, 6 and 7.
            int difference = _slotViews.Count - _inboxInventory.MaxSlotsAmount;
            if (difference > 0)
            {
                for (int k = 0; k < difference; k++)
                {
                    Destroy(_slotViews[_slotViews.Count - 1].gameObject);
                    _slotViews.RemoveAt(_slotViews.Count - 1);
                }
            }
            else if (difference < 0)
            {
                difference = -difference;
                for (int k = 0; k < difference; k++)
                {
                    InventorySlotViewController slotViewController = CreateSlotView();
                    slotViewController.Initialize();
                    // _slotViews.Count is read before Add, so it is the index of the slot the new
                    // view belongs to.
                    slotViewController.SetInventorySlot(_inboxInventory.GetInventorySlotAtIndex(_slotViews.Count));
                    _slotViews.Add(slotViewController);
                }
            }
            
            // The grid repositions its children on its next update, not at once.
            _slotsGrid.repositionNow = true;
        }

        private void OnEnable()
        {
            StartCoroutine(RefreshUi());
        }
        

        private IEnumerator RefreshUi()
        {
            // Runs 0.1 seconds after enable instead of inside OnEnable. SetDirty makes NGUI
            // rebuild the bar with the new size and fill direction before the scroll view is
            // re-placed.
            yield return new WaitForSeconds(.1f);
            _scrollBar.barSize = .28f;
            _scrollBar.value = 1f;
            _scrollBar.fillDirection = UIProgressBar.FillDirection.TopToBottom;
            NGUITools.SetDirty(_scrollBar);
            _scrollView.UpdatePosition();
        }
        
        private void ClearSlotViews()
        {
            if (_slotViews.Count == 0)
            {
                return;
            }

            foreach (InventorySlotViewController slotViewController in _slotViews)
            {
                Destroy(slotViewController.gameObject);
            }

            _slotViews.Clear();
        }

        private void UpdateSlotViews()
        {
            if (_inboxInventory == null)
            {
                return;
            }

            // Resizes only when the counts differ, so an inventory that grows or shrinks has the
            // right number of views before they redraw.
            if (_inboxInventory.MaxSlotsAmount != _slotViews.Count)
            {
                RoundSlotViewsCountToInventory();
            }

            foreach (InventorySlotViewController slotViewController in _slotViews)
            {
                slotViewController.UpdateView();
            }
        }
        
        private InventorySlotViewController CreateSlotView()
        {
            // Each view is instantiated from the "InboxSlot" reference as a child of the grid, so
            // the grid lays it out.
            GameObject go = AssetResourcesManager.AddChildFromReference(_slotsGrid.gameObject, "InboxSlot");
            return go.GetComponent<InventorySlotViewController>();
        }

        private void OnDestroy()
        {
            // Once destroyed, the panel no longer receives inventory change events.
            UnsubscribeFromInventory();
        }
    }
}
