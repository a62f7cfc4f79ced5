/*
 * A three-level help browser. The player picks a category button, then an item button for that
 * category, and the item then loads its help screen prefab. Categories and their items are
 * hard-coded localization keys, linked only by list position, so the index given to AddItem must
 * match the category's place in _categoryList. Item buttons are spawned once, as many as the
 * largest category needs, and reused for every category by hiding the extras. _screenState tracks
 * the current level, Back steps up one level, and closing restores the previous screen mode.
 */
using System.Collections.Generic;
using Controllers;
using Models;
using UI.UiBaseControllers;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.GameDialogs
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
        /// Category keys in display order; each one is also its button's ButtonId and localization
        /// key.
        /// </summary>
        private List<string> _categoryList;
        /// <summary>
        /// Item keys for each category, indexed in step with _categoryList.
        /// </summary>
        private List<List<string>> _categoryItems;
        private List<ButtonController> _itemsButtons;
        /// <summary>
        /// Index into both _categoryList and _categoryItems, kept so that Back from a help screen
        /// can show the same category again.
        /// </summary>
        private int _selectedCategory;
        private HelpScreenState _screenState;
        /// <summary>
        /// Only the most recent help screen is tracked; Back destroys it.
        /// </summary>
        private GameObject _spawnedHelpScreen;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            
            UIEventListener.Get(CloseWindowButton).onClick += CloseWindow;
            UIEventListener.Get(BackButton).onClick += BackButtonClicked;

            _selectedCategory = 0;
            
            // Must run before SpawnButtons, which reads both lists to decide how many buttons to
            // create.
            InitializeResources();
            SpawnButtons();
            ShowCategories();
        }

        void InitializeResources()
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
            // Grows the outer list by only one entry, so listInd may be at most the current count.
            // With two lists, index 2 adds a third, but index 3 would add one list and then fail
            // on the indexer below.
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
                var newItem = NGUITools.AddChild(CategoryButtonsGrid.gameObject, ButtonPrefab);
                var newItemController = newItem.GetComponent<ButtonController>();
                newItemController.ButtonId = item;
                newItemController.Label.text = Localization.Get(item);

                UIEventListener.Get(newItem).onClick += OnCategoryClicked;
            }

            // The current counts are 6, 2, 3, 4, 2, 3 and 6, so six reusable item buttons are
            // made.
            int maxItems = 0;
            _itemsButtons = new List<ButtonController>();

            foreach (var listOfItems in _categoryItems)
            {
                if (listOfItems.Count > maxItems)
                    maxItems = listOfItems.Count;
            }

            for (int i = 0; i < maxItems; i++)
            {
                var newItem = NGUITools.AddChild(CategoryItemsGrid.gameObject, ButtonPrefab);
                var newItemController = newItem.GetComponent<ButtonController>();
                // Ids stay empty until ShowCategoryItems fills them for the chosen category.
                newItemController.ButtonId = string.Empty;
                _itemsButtons.Add(newItemController);

                // Listeners are attached once here because the buttons are reused for every
                // category.
                UIEventListener.Get(newItem).onClick += OnItemClicked;
            }
        }

        void OnCategoryClicked(GameObject go)
        {
            var selectedCat = go.GetComponent<ButtonController>().ButtonId;

            CategoryButtonsGrid.gameObject.SetActive(false);
            _screenState = HelpScreenState.Items;

            // ButtonId holds the category key, so IndexOf maps it back to its position;
            // "help_cat-car" gives 5.
            var selectedInd = _categoryList.IndexOf(selectedCat);

            _selectedCategory = selectedInd;

            ShowCategoryItems(_selectedCategory);

            BackButton.gameObject.SetActive(true);
        }

        void ShowCategories()
        {
            _screenState = HelpScreenState.Categories;
            CategoryItemsGrid.gameObject.SetActive(false);
            CategoryButtonsGrid.gameObject.SetActive(true);
            CategoryButtonsGrid.Reposition();
            BackButton.SetActive(false);
        }

        void ShowCategoryItems(int catIndex)
        {
            CategoryItemsGrid.gameObject.SetActive(true);
            var selectedCatItems = _categoryItems[catIndex];

            for (int i = 0; i < _itemsButtons.Count; i++)
            {
                // Buttons beyond the category's item count are hidden: the two-item hunt category
                // shows two buttons and hides four.
                if (i < selectedCatItems.Count)
                {
                    _itemsButtons[i].gameObject.SetActive(true);
                    _itemsButtons[i].ButtonId = selectedCatItems[i];
                    _itemsButtons[i].Label.text = Localization.Get(selectedCatItems[i]);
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
            var selectedItem = go.GetComponent<ButtonController>().ButtonId;

            // The item key doubles as the asset reference name of its help screen.
            _spawnedHelpScreen = AssetResourcesManager.AddChildFromReference(ContentPlacer, selectedItem);
            CategoryItemsGrid.gameObject.SetActive(false);
            _screenState = HelpScreenState.SelectedItem;
        }

        void BackButtonClicked(GameObject go)
        {
            // Back does nothing in the Categories state, where ShowCategories has hidden the back
            // button.
            if (_screenState == HelpScreenState.SelectedItem)
            {
                if (_spawnedHelpScreen != null)
                {
                    GameObject.Destroy(_spawnedHelpScreen);
                }

                _screenState = HelpScreenState.Items;
                // Reuses _selectedCategory so the same item list comes back.
                ShowCategoryItems(_selectedCategory);
            }
            else if (_screenState == HelpScreenState.Items)
            {
                BackButton.gameObject.SetActive(false);
                ShowCategories();
            }
        }

        void CloseWindow(GameObject go)
        {
            // Restores the screen mode that was active before the dialog, then closes.
            CurrentScreen.SwitchToPreviousScreenMode();
            Close();
        }
    }
}
