/*
 * Shows craftable items as slots in a scrolling grid, filtered by category buttons.
 * Init(GameManager) sets the panel flags and wires the buttons. Init(PlayerViewController) builds
 * the built-in recipe list, creates one slot per item, subscribes to the craft start and end
 * events, and selects the weapon category. AddItem and AddLearnedItems add recipes later, skipping
 * names already present, so they must run after Init(PlayerViewController), which creates
 * `_learnedRecipes`. SetCraftCondition resumes a craft recorded on the player, and EndCraft
 * delivers the crafted items.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models;
using Assets.Scripts.Models.FactoryManager;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.Items.Common;
using Assets.Scripts.Models.Items.Construction;
using Assets.Scripts.Models.Items.Resource;
using Assets.Scripts.Models.Items.Weapon;
using Assets.Scripts.Models.Items.Сlothing;
using UnityEngine;

namespace Assets.Scripts.UI.Craft
{
    public class CraftPanel : UIView
    {
        public GameObject CraftSlotPrefab;

        public UIScrollView ScrollView;
        public UIGrid Grid;

        public CraftCategoryController CommonCategoryButton;
        public CraftCategoryController WeaponCategoryButton;
        public CraftCategoryController ResourceCategoryButton;
        public CraftCategoryController ClothingCategoryButton;
        public CraftCategoryController ConstructionCategoryButton;
        public CraftCategoryController DecorCategoryButton;

        public Color CategoryActiveColor;
        public Color CategoryInactiveColor;

        private PlayerViewController _playerVC;
        /// <summary>
        /// The category whose slots are visible; SelectCategory(null) keeps it unchanged.
        /// </summary>
        private ItemCategory _currentCategory;

        /// <summary>
        /// Every recipe shown in the panel; AddItem and AddLearnedItems reject an item whose Name
        /// is already here.
        /// </summary>
        private List<ItemBase> _items = new List<ItemBase>();
        /// <summary>
        /// Links each item to its slot object, so slots can be shown, hidden or refreshed per item.
        /// </summary>
        private Dictionary<ItemBase, GameObject> _itemsGo = new Dictionary<ItemBase, GameObject>();
        /// <summary>
        /// Names of recipes added after the built-in list; this stays null until
        /// Init(PlayerViewController) runs.
        /// </summary>
        private List<string> _learnedRecipes;

        public override void Init(GameManager gameManager)
        {
            base.Init(gameManager);
            Hideable = true;
            RightSideSingle = true;

            InitButtons();
        }

        public void Init(PlayerViewController playerVC)
        {
            _playerVC = playerVC;

            // Created here, so calling AddItem or AddLearnedItems before this Init would fail on a
            // null list.
            _learnedRecipes = new List<string>();

            _items.Add(new StoneHatchetItem());
            _items.Add(new MetalHatchetItem());
            _items.Add(new HammerItem());
            _items.Add(new SledgehammerItem());
            _items.Add(new Machete());
            _items.Add(new Bow());
            _items.Add(new Arrow());
            _items.Add(new Crowbar());
            _items.Add(new CampFireItem());
            _items.Add(new TorchItem());
            _items.Add(new InventoryBoxItem());
            _items.Add(new FurnaceItem());
            _items.Add(new Well());
            _items.Add(new WoodPlankItem());
            _items.Add(new Bandage());

            _items.Add(new MedKitSmall());
            _items.Add(new MedKitMedium());
            _items.Add(new MedKitLarge());

            _items.Add(new Cap());
            _items.Add(new Vest());
            _items.Add(new Pants());
            _items.Add(new Boots());

            _items.Add(new WoodFoundation());
            _items.Add(new WoodWall());
            _items.Add(new WoodWallDoor());
            _items.Add(new WoodWallWindow());
            _items.Add(new WoodCeiling());
            _items.Add(new WoodenStairs());
            _items.Add(new GlassWindowWall());

            foreach (var item in _items)
            {
                GameObject go = NGUITools.AddChild(Grid.gameObject, CraftSlotPrefab);
                go.GetComponent<CraftSlotController>().Init(item, GameManager);
                // Linking the slot to the scroll view lets a drag that starts on a slot scroll the
                // list.
                go.GetComponent<UIDragScrollView>().scrollView = ScrollView;

                _itemsGo[item] = go;
            }

            // These handlers refresh the slot views when a craft starts, and deliver the items
            // when it ends.
            GameManager.Player.MainHud.CraftController.StartCraftAction += StartCraft;
            GameManager.Player.MainHud.CraftController.EndCraftAction += EndCraft;

            // Starts on weapons; this also hides the slots of other categories and lays out the
            // grid.
            SelectCategory(WeaponCategoryButton.gameObject);
        }

        public bool AddItem(ItemBase item)
        {
            // Duplicates are found by Name, not by reference; on a match nothing changes and false
            // is returned.
            foreach (var i in _items)
            {
                if (i.Name == item.Name)
                    return false;
            }

            _items.Add(item);
            _learnedRecipes.Add(item.Name);
            GameObject go = NGUITools.AddChild(Grid.gameObject, CraftSlotPrefab);
            go.GetComponent<CraftSlotController>().Init(item, GameManager);
            go.GetComponent<UIDragScrollView>().scrollView = ScrollView;

            _itemsGo[item] = go;

            // Passing null keeps the current category but applies its visibility to the new slot,
            // so a slot from another category stays hidden.
            SelectCategory(null);

            Grid.Reposition();
            ScrollView.ResetPosition();

            return true;
        }

        public List<string> GetLearnedRecipes()
        {
            return _learnedRecipes;
        }

        public void AddLearnedItems(List<ItemBaseSaveModel> inputList)
        {
            List<ItemBase> itemsToAdd = new List<ItemBase>();

            foreach (var itemSaveState in inputList)
            {
                // Items are built from their saved names; an unknown name yields null and is
                // skipped.
                ItemBase item = ItemBaseFactory.GetItem(itemSaveState.ItemName);
                // Items added in this loop are already in `_items`, so a name repeated in the
                // input is added only once.
                if (item != null && !_items.Exists(i => i.Name == item.Name))
                {
                    _items.Add(item);
                    itemsToAdd.Add(item);
                    _learnedRecipes.Add(item.Name);
                }
            }


            // Slots are created after the whole list is read, then one category pass and layout
            // cover all of them.
            foreach (var item in itemsToAdd)
            {
                GameObject go = NGUITools.AddChild(Grid.gameObject, CraftSlotPrefab);
                go.GetComponent<CraftSlotController>().Init(item, GameManager);
                go.GetComponent<UIDragScrollView>().scrollView = ScrollView;

                _itemsGo[item] = go;
            }

            SelectCategory(null);

            Grid.Reposition();
            ScrollView.ResetPosition();
        }

        public void SetCraftCondition()
        {
            foreach (var item in _items)
            {
                // The player's in-progress craft is matched to a recipe by name.
                if (GameManager.Player.CurrentCraftItem == item.Name)
                {
                    DateTime now = DateTime.Now;
                    // Despite the name, this holds the seconds elapsed since the craft started.
                    double secondsLeft = (now - GameManager.Player.StartCraftTime).TotalSeconds;

                    // With CraftTime 30 and a start 12 s ago, elapsed is 12, so ConditionCraft
                    // gets 30 − 12 = 18 seconds left. Once 30 or more seconds have passed, the
                    // craft completes instead.
                    if (secondsLeft >= item.CraftTime)
                    {
                        // Invoking the end event runs EndCraft with the saved amount. Only after
                        // that is the player's craft record cleared and the amount reset to 1.
                        if (GameManager.Player.MainHud.CraftController.EndCraftAction != null)
                            GameManager.Player.MainHud.CraftController.EndCraftAction.Invoke(item, GameManager.Player.currentCraftItemAmount);

                        GameManager.Player.CurrentCraftItem = string.Empty;
                        GameManager.Player.currentCraftItemAmount = 1;
                    }
                    else
                        GameManager.Player.MainHud.CraftController.ConditionCraft(item, item.CraftTime - (int) secondsLeft, GameManager.Player.currentCraftItemAmount);
                }
            }
        }

        private void StartCraft(ItemBase itemBase, int amount)
        {
            // Every slot view is refreshed, not only the one being crafted.
            foreach (var itemGO in _itemsGo.Values)
                    itemGO.GetComponent<CraftSlotController>().UpdateView();
      }

        private void EndCraft(ItemBase itemBase, int amount)
        {
            // If the inventory does not accept the items, a world object with the same item name
            // and amount is created at the drop place instead.
            if (!_playerVC.Inventory.AddCraftItem(itemBase, amount))
            {
                _playerVC.EquipmentPanel.DropPlace.CreateWorldObject(ItemHolderFactory.GetItem(itemBase.Name, amount));
            }

            foreach (KeyValuePair<ItemBase, GameObject> pair in _itemsGo)
            {
                    pair.Value.GetComponent<CraftSlotController>().UpdateView();
            }
        }

        public void InitButtons()
        {
            UIEventListener.Get(CommonCategoryButton.gameObject).onClick += SelectCategory;
            UIEventListener.Get(WeaponCategoryButton.gameObject).onClick += SelectCategory;
            UIEventListener.Get(ResourceCategoryButton.gameObject).onClick += SelectCategory;
            UIEventListener.Get(ClothingCategoryButton.gameObject).onClick += SelectCategory;
            UIEventListener.Get(ConstructionCategoryButton.gameObject).onClick += SelectCategory;
            UIEventListener.Get(DecorCategoryButton.gameObject).onClick += SelectCategory;
        }

        private void SelectCategory(GameObject go)
        {
            // A null object keeps the current category, and a button click switches to that
            // button's category.
            _currentCategory = (go == null) ? _currentCategory : go.GetComponent<CraftCategoryController>().Category;

            CommonCategoryButton.Background.color = (_currentCategory == CommonCategoryButton.Category)
                ? CategoryActiveColor
                : CategoryInactiveColor;
            WeaponCategoryButton.Background.color = (_currentCategory == WeaponCategoryButton.Category)
                ? CategoryActiveColor
                : CategoryInactiveColor;
            ResourceCategoryButton.Background.color = (_currentCategory == ResourceCategoryButton.Category)
                ? CategoryActiveColor
                : CategoryInactiveColor;
            ClothingCategoryButton.Background.color = (_currentCategory == ClothingCategoryButton.Category)
                ? CategoryActiveColor
                : CategoryInactiveColor;
            ConstructionCategoryButton.Background.color = (_currentCategory == ConstructionCategoryButton.Category)
                ? CategoryActiveColor
                : CategoryInactiveColor;
            DecorCategoryButton.Background.color = (_currentCategory == DecorCategoryButton.Category)
                ? CategoryActiveColor
                : CategoryInactiveColor;

            // Only the slots whose item Category equals the current one stay active. The grid is
            // then laid out again, and the scroll view returns to its start.
            foreach (var keyValuePair in _itemsGo)
                keyValuePair.Value.SetActive(keyValuePair.Key.Category == _currentCategory);

            Grid.Reposition();
            ScrollView.ResetPosition();
        }

        private System.Collections.IEnumerator RepositionGrid(UIGrid grid)
        {
            yield return new WaitForEndOfFrame();
            grid.Reposition();
        }

        public override bool Show()
        {
            // When the base view declines to show, nothing here runs.
            if (!base.Show())
                return false;

            // Slot views are refreshed on each opening so they reflect the current state.
            foreach (KeyValuePair<ItemBase, GameObject> pair in _itemsGo)
            {
                    pair.Value.GetComponent<CraftSlotController>().UpdateView();
            }

            if (Root.activeSelf)
                ScrollView.ResetPosition();

            // The options button is hidden while the panel is open. The inventory panel's tween is
            // played forward, and Hide reverses both.
            GameManager.Player.MainHud.OptionsButton.SetActive(false);
            if (GameManager.Player.InventoryPanel != null)
                GameManager.Player.InventoryPanel.OpenCraftTweenPosition.PlayForward();
            

            Grid.Reposition();
            return true;
        }

        void Update()
        {
            // If the player dies while the panel is showing, the panel clears its flag and
            // destroys its own object.
            if (GameManager.Player.IsDead && IsShowing)
            {
                IsShowing = false;
                Destroy(gameObject);
            }
        }

        public override void Hide()
        {
            // Restores the options button and plays the inventory tween in reverse before the base
            // view hides the panel.
            GameManager.Player.MainHud.OptionsButton.SetActive(true);
            if (GameManager.Player.InventoryPanel != null)
                GameManager.Player.InventoryPanel.OpenCraftTweenPosition.PlayReverse();

            base.Hide();
        }
    }
}
