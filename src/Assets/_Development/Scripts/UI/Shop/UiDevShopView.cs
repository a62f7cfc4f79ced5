/*
 * Lists every item from the models data as a clickable slot in a grid, with all slots created once
 * during initialization. Each slot is instantiated from the "DevShopSlotItem" reference under the
 * grid and given its item. It is then linked to this panel's scroll view so that dragging on a
 * slot scrolls the list. The close button closes the panel.
 */
namespace UI.ShopUi
{
    using Controllers;
    using Models.Items;
    using UI.UiBaseControllers;
    using UI.UiHelpScripts;
    using UnityEngine;

    public class UiDevShopView : UiBasePanelView
    {
        [SerializeField]
        private GameObject _closeWindowButton;
        [SerializeField]
        private UIGrid _rootGrid;
        [SerializeField]
        private UIScrollView _dragScrollView;

        protected override void OnInitialize()
        {
            UIEventListener.Get(_closeWindowButton).onClick += CloseWindow;
            
            CreateSlots();
        }

        private void CreateSlots()
        {
            foreach (ItemBase itemBase in Controllers.MainManagers.ModelsManager.ModelsData.AllItemsList)
            {
                CreateShopItemSlot(itemBase);
            }

            // The grid is repositioned once after all children are added instead of once per slot.
            _rootGrid.repositionNow = true;
        }

        private void CreateShopItemSlot(ItemBase itemBase)
        {
            GameObject itemGo = AssetResourcesManager.AddChildFromReference(_rootGrid.gameObject, "DevShopSlotItem");
            UiDevShopSlotView slotView = itemGo.GetComponent<UiDevShopSlotView>();
            slotView.SetItem(itemBase);
            // The prefab must carry a UIDragScrollView, or this line throws when the slot is
            // built.
            itemGo.GetComponent<UIDragScrollView>().scrollView = _dragScrollView;
        }

        void CloseWindow(GameObject go)
        {
            Close();
        }
    }
}
