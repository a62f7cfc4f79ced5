/*
 * Builds a developer panel listing every item in ModelsManager.ModelsData.AllItemsList. On
 * initialization it creates one DevShopSlotItem child per item under the grid and gives each its
 * item. It also points each slot's drag component at the shared scroll view, so dragging a slot
 * scrolls the list. The close button closes the panel.
 */
namespace Assets.Scripts.UI.ShopUi
{
    using Assets.Scripts.Controllers;
    using Assets.Scripts.Controllers.MainManagers;
    using Assets.Scripts.Models.Items;
    using Assets.Scripts.UI.UiBaseControllers;
    using UnityEngine;

    public class UiDevShopView : UiBasePanelView
    {
        [SerializeField] GameObject _closeWindowButton;
        [SerializeField] private UIGrid _rootGrid;

        public UiDevShopView()
        {
        }

        [SerializeField] private UIScrollView _dragScrollView;

        protected override void OnInitialize()
        {
            UIEventListener.Get(_closeWindowButton).onClick += CloseWindow;

            CreateSlots();
        }

        void CreateSlots()
        {
            foreach (ItemBase item in ModelsManager.ModelsData.AllItemsList)
            {
                CreateShopItemSlot(item);
            }

            // Repositioning is requested once, after all slots exist, rather than once per slot.
            _rootGrid.repositionNow = true;
        }

        void CreateShopItemSlot(ItemBase itemBase)
        {
            GameObject slotGo = AssetResourcesManager.AddChildFromReference(_rootGrid.gameObject, "DevShopSlotItem");

            UiDevShopSlotView slotView = slotGo.GetComponent<UiDevShopSlotView>();
            slotView.SetItem(itemBase);
            slotGo.GetComponent<UIDragScrollView>().scrollView = _dragScrollView;
        }

        void CloseWindow(GameObject go)
        {
            Close();
        }
    }
}
