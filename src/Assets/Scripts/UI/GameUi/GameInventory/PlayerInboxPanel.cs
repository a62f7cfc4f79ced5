/*
 * Shows the player's inbox inventory as a scrollable grid with one slot view per inventory slot.
 * On initialization the panel binds to the player's inbox, builds the views and sets up a vertical
 * scroll bar that is always visible. Inventory changes either redraw the existing views or, if the
 * slot count has changed, rebuild them. Each time the panel is enabled, a short delayed coroutine
 * resets the scroll bar's size, value and direction.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    public class PlayerInboxPanel : UiBasePanelView
    {
        [SerializeField] private UIGrid _slotsGrid;
        [SerializeField] private UIScrollView _scrollView;
        [SerializeField] private UIScrollBar _scrollBar;

        private Inventory _inboxInventory;
        private List<InventorySlotViewController> _slotViews = new List<InventorySlotViewController>();

        protected override void OnInitialize()
        {
            // The player is looked up once at initialization, so the panel stays bound to that
            // player's inbox.
            var player = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            SetInventory(player.InboxController.GetInventory());

            _scrollView.verticalScrollBar = _scrollBar;

            // OnScrollBar is called after the scroll bar is assigned, so the view picks up the new
            // bar.
            _scrollView.OnScrollBar();
            _scrollView.showScrollBars = UIScrollView.ShowCondition.Always;

            InitScrollBar();
        }

        private void InitScrollBar()
        {
            _scrollBar.value = 1;
            _scrollBar.alpha = 1;
            var collider = _scrollBar.foregroundWidget.GetComponent<BoxCollider>();
            var size = collider.size;
            // Only the width of the thumb's collider changes, to 60; the height and depth keep
            // their current values.
            size.x = 60;
            collider.size = size;
        }

        private void SetInventory(Inventory inboxInventory)
        {
            // Unsubscribing first means rebinding leaves no handler on the previous inventory.
            UnsubscribeFromInventory();

            _inboxInventory = inboxInventory;
            _inboxInventory.OnChange += OnInventoryChange;

            CreateSlotViews();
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

        private void CreateSlotViews()
        {
            // Old views are destroyed before new ones are created, so the list always matches the
            // current slot count. For example, 8 slots produce 8 views bound to indices 0 to 7.
            ClearSlotViews();

            for (int i = 0; i < _inboxInventory.MaxSlotsAmount; i++)
            {
                var slotView = CreateSlotView();
                slotView.Initialize();
                slotView.SetInventorySlot(_inboxInventory.GetInventorySlotAtIndex(i));

                _slotViews.Add(slotView);
            }

            // This flag asks the grid to lay out its new children on its next update.
            _slotsGrid.repositionNow = true;
        }

        private void OnEnable()
        {
            StartCoroutine(RefreshUi());
        }

        private IEnumerator RefreshUi()
        {
            // The scroll bar settings are applied 0.1 seconds after enabling rather than in the
            // same frame.
            yield return new WaitForSeconds(0.1f);

            _scrollBar.barSize = 0.28f;
            _scrollBar.value = 1;
            _scrollBar.fillDirection = UIProgressBar.FillDirection.TopToBottom;
            // Marking the bar dirty makes NGUI redraw it with the new size and direction.
            NGUITools.SetDirty(_scrollBar);

            _scrollView.UpdatePosition();
        }

        private void ClearSlotViews()
        {
            if (_slotViews.Count == 0)
            {
                return;
            }

            foreach (var slotView in _slotViews)
            {
                Destroy(slotView.gameObject);
            }

            _slotViews.Clear();
        }

        private void UpdateSlotViews()
        {
            // If the counts match, only the views are refreshed. If the capacity has changed, for
            // example from 6 to 8, every view is rebuilt.
            if (_inboxInventory.MaxSlotsAmount == _slotViews.Count)
            {
                foreach (var slotView in _slotViews)
                {
                    slotView.UpdateView();
                }
            }
            else
            {
                CreateSlotViews();
            }
        }

        private InventorySlotViewController CreateSlotView()
        {
            // Each view is instantiated from the "InboxSlot" reference as a child of the grid
            // object, so the grid can lay it out.
            var go = AssetResourcesManager.AddChildFromReference(_slotsGrid.gameObject, "InboxSlot");
            return go.GetComponent<InventorySlotViewController>();
        }

        private void OnDestroy()
        {
            UnsubscribeFromInventory();
        }
    }
}
