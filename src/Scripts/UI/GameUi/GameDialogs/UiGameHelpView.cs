/*
 * Runs a three-level help browser: a grid of category buttons, a pooled grid of item buttons for
 * the chosen category, and a help screen spawned from the chosen item's name. _screenState tracks
 * which level is shown, so the back button can step up one level and destroy any spawned screen.
 * Category and item names serve as localization keys for button labels; item names are also the
 * resource reference of the help screen to spawn.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.UI.GameUi.GameWidgets;
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameDialogs
{
    public class UiGameHelpView : UiBaseDialogView
    {
        public GameObject CloseWindowButton;
        public GameObject BackButton;
        public GameObject ContentPlacer;
        public UIGrid CategoryButtonsGrid;
        public UIGrid CategoryItemsGrid;
        
        public GameObject ButtonPrefab;

        /// <summary>
        /// Parallel structures: _categoryItems[i] holds the item keys of _categoryList[i].
        /// </summary>
        private List<string> _categoryList;
        private List<List<string>> _categoryItems;
        /// <summary>
        /// Pooled item buttons, as many as the largest category holds, reused for every category.
        /// </summary>
        private List<UiHelpScripts.ButtonController> _itemsButtons;

        private int _selectedCategory;

        /// <summary>
        /// One of Categories, Items or SelectedItem; decides what BackButtonClicked does.
        /// </summary>
        private HelpScreenState _screenState;

        private GameObject _spawnedHelpScreen;

        protected override void OnInitialize()
        {
            UIEventListener.Get(CloseWindowButton).onClick += CloseWindow;
            UIEventListener.Get(BackButton).onClick += BackButtonClicked;

            // SpawnButtons reads both lists built by InitializeResources, and ShowCategories works
            // on the spawned grids, so these three calls must run in this order.
            _selectedCategory = 0;
            
            InitializeResources();
            SpawnButtons();
            ShowCategories();
        }

        private void InitializeResources()
        {
            _categoryList = new List<string>()
            {
                "help_cat-resource_mining", 
                "help_cat-hunt", 
                "help_cat-resource_conversion", 
                "help_cat-building",
                "help_cat-interaction_with_objects", 
                "help_cat-car", 
                "help_cat-weapon"
            };

            _categoryItems = new List<List<string>>();
            
            // Indices 0 to 6 follow the order of _categoryList; each index here is the category
            // the key belongs to.
            AddItem("help_resource_mining-stone", 0);
            AddItem("help_resource_mining-wood", 0);
            AddItem("help_resource_mining-meat", 0);
            AddItem("help_resource_mining-cloth", 0);
            AddItem("help_resource_mining-ore", 0);
            AddItem("help_resource_mining-water", 0);

            AddItem("help_hunt-common", 1);
            AddItem("help_hunt-paw_button", 1);

            AddItem("help_resource_conversion-campfire", 2);
            AddItem("help_resource_conversion-furnace", 2);
            AddItem("help_resource_conversion-well", 2);

            AddItem("help_building-foundation", 3);
            AddItem("help_building-walls", 3);
            AddItem("help_building-floor", 3);
            AddItem("help_building-destroy_elements", 3);

            AddItem("help_interaction-common", 4);
            AddItem("help_interaction-interior", 4);

            AddItem("help_car-common", 5);
            AddItem("help_car-gasoline", 5);
            AddItem("help_car-parts", 5);

            AddItem("help_weapons-knife", 6);
            AddItem("help_weapons-ax", 6);
            AddItem("help_weapons-crowbar", 6);
            AddItem("help_weapons-bow", 6);
            AddItem("help_weapons-pistol", 6);
            AddItem("help_weapons-rifle", 6);
        }

        private void AddItem(string itemName, int listInd)
        {
            // Appends at most one list per call, so items must arrive with category indices in
            // order and with no gaps. Index 0 on an empty list adds one list, but a first call
            // with index 2 would leave Count at 1 and fail on the lookup.
            if (_categoryItems.Count < listInd + 1)
            {
                _categoryItems.Add(new List<string>());
            }
            
            _categoryItems[listInd].Add(itemName);
        }
        
        private void SpawnButtons()
        {
            foreach (var item in _categoryList)
            {
                var go = NGUITools.AddChild(CategoryButtonsGrid.gameObject, ButtonPrefab);
                var btn = go.GetComponent<UiHelpScripts.ButtonController>();
                btn.ButtonId = item;
                btn.Label.text = Localization.Get(item);
                UIEventListener.Get(go).onClick += OnCategoryClicked;
            }

            {
                // Counts per category are 6, 2, 3, 4, 2, 3 and 6, so max is 6 and six item buttons
                // are created.
                int max = 0;
                _itemsButtons = new List<UiHelpScripts.ButtonController>();
                
                foreach (var categoryItem in _categoryItems)
                {
                    if (categoryItem.Count > max)
                    {
                        max = categoryItem.Count;
                    }
                }

                for (int i = 0; i < max; i++)
                {
                    var go = NGUITools.AddChild(CategoryItemsGrid.gameObject, ButtonPrefab);
                    var btn = go.GetComponent<UiHelpScripts.ButtonController>();
                    // Stays empty until ShowCategoryItems assigns a key.
                    btn.ButtonId = string.Empty;
                    _itemsButtons.Add(btn);
                    UIEventListener.Get(go).onClick += OnItemClicked;
                }
            }
        }
        
        private void OnCategoryClicked(GameObject go)
        {
            string catName = go.GetComponent<UiHelpScripts.ButtonController>().ButtonId;

            CategoryButtonsGrid.gameObject.SetActive(false);
            _screenState = HelpScreenState.Items;
            // Button ids come from _categoryList, so the lookup finds a valid index.
            int ind =_categoryList.IndexOf(catName);

            _selectedCategory = ind;
            ShowCategoryItems(_selectedCategory);
            
            BackButton.gameObject.SetActive(true);
        }

        private void ShowCategories()
        {
            _screenState = HelpScreenState.Categories;
            CategoryItemsGrid.gameObject.SetActive(false);
            CategoryButtonsGrid.gameObject.SetActive(true);
            CategoryButtonsGrid.Reposition();
            
            BackButton.SetActive(false);
        }

        private void ShowCategoryItems(int catIndex)
        {
            CategoryItemsGrid.gameObject.SetActive(true);
            var items = _categoryItems[catIndex];
            // Buttons past the category's count are hidden: the hunt category shows 2 of 6 and
            // hides the other 4.
            for (int i = 0; i < _itemsButtons.Count; i++)
            {
                if (i < items.Count)
                {
                    _itemsButtons[i].gameObject.SetActive(true);
                    _itemsButtons[i].ButtonId = items[i];
                    _itemsButtons[i].Label.text =  Localization.Get(items[i]);
                }
                else
                {
                    _itemsButtons[i].gameObject.SetActive(false);
                }
            }
            
            CategoryItemsGrid.Reposition();
        }
        
        private void OnItemClicked(GameObject go)
        {
            string itemName = go.GetComponent<UiHelpScripts.ButtonController>().ButtonId;
            // The item key is also the reference of the help screen prefab, which is added under
            // ContentPlacer.
            _spawnedHelpScreen = AssetResourcesManager.AddChildFromReference(ContentPlacer, itemName);

            // Hiding the item grid leaves only the spawned screen visible; the category grid is
            // already hidden.
            CategoryItemsGrid.gameObject.SetActive(false);
            _screenState = HelpScreenState.SelectedItem;
        }
        

        private void BackButtonClicked(GameObject go)
        {
            if (_screenState == HelpScreenState.SelectedItem)
            {
                if (_spawnedHelpScreen != null)
                {
                    Destroy(_spawnedHelpScreen);
                }

                // Returns to the item list of the category selected last.
                _screenState = HelpScreenState.Items;
                ShowCategoryItems(_selectedCategory);
            }
            else if (_screenState == HelpScreenState.Items)
            {
                // From the item list, back returns to the category grid; in the Categories state
                // it does nothing.
                BackButton.gameObject.SetActive(false);
                ShowCategories();
            }
        }
        
        private void CloseWindow(GameObject go)
        {
            // The screen reverts to its previous mode before the dialog closes.
            CurrentScreen.SwitchToPreviousScreenMode();
            Close();
        }
        
    }
}
