/*
 * Drives the player's crafting screen. It builds one slot per item that the player's craft
 * controller reports as craftable, and shows only the slots in the selected category. Slot clicks
 * are passed back to the controller as the current item. The controller's settings and state
 * events come back in to refresh the description view and slot visuals, and to switch the
 * description between setup and in-progress modes. Category buttons must be collected before the
 * player-dependent setup runs, because that setup selects the first button. The panel hides itself
 * once set up, and on each show it re-syncs to the controller's current item.
 */
using Controllers;
using Controllers.Characters.PlayerControllers;
using Models.Items;
using UI.GameUi.HUD;
using UI.UiBaseControllers;
using System.Collections.Generic;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.Craft
{
    public class CraftPanel : UiBasePlayerPanelView
    {
        public UiMoneyWidget MoneyWidget;
        public UiXpLevelWidget XpLevelWidget;
        public UiXpPointsWidget XpPointsWidget;
        
        public float CraftTimeCoeff { get; private set; }  // коеф умножения на базовое время - для скорости
        public float CraftPriceCoeff { get; private set; }

        public CraftDescriptionView CraftDescriptionView;
        public UIScrollView ScrollView;
        public UIGrid Grid;
        public GameObject CraftCategoryButtonsRoot;
        public GameObject OpenInventoryButton;
        public GameObject CloseButton;

        public UnityEngine.Color CategoryActiveColor;
        public UnityEngine.Color CategoryInactiveColor;

        /// <summary>
        /// Filled by InitButtons in the order GetComponentsInChildren returns them; the first entry
        /// is the category selected at start.
        /// </summary>
        private List<CraftCategoryButtonView> _buttonsList = new List<CraftCategoryButtonView>();
        private List<CraftSlotController> _craftSlots = new List<CraftSlotController>( );

        /// <summary>
        /// Stays null until SelectCategory matches a button; slots compare their item's category
        /// against it.
        /// </summary>
        private string _currentCategory = null; 
        private PlayerCraftController _craftController;
        /// <summary>
        /// Starts at the enum default, so the first SetViewState call with another value also
        /// refreshes the description.
        /// </summary>
        private CraftPanelState _viewState;
        

        protected override void OnInitialize()
        {
            // Must run before InitializeAfterPlayerVC, which reads _buttonsList[0] and throws if
            // the root has no category buttons.
            InitButtons();
            UIEventListener.Get( OpenInventoryButton ).onClick += OpenInventoryButtonClicked;
            UIEventListener.Get( CloseButton ).onClick += CloseButtonClicked;
            InitializeAfterPlayerVC();

            Hide( );
        }

        private void InitializeAfterPlayerVC()
        {
            // Player is assigned here and read later by OnShow and both button handlers.
            Player = GameManager.DataManager.MainGameLogic.LevelManager.Player;

            _craftController = Player.GlobalPlayer.CraftController;
            //  заполняем сетку значками, создавая новые - по возможным крафтам

            var craftableItems = _craftController.GetCraftableItems();
            foreach ( var craftableItem in craftableItems )
            {                
                // Each slot is created under Grid and subscribed to clicks; OnDestroy removes
                // these subscriptions.
                _craftSlots.Add( CreateCraftSlot( craftableItem ) );
            }

            
            // Activates only the slots of the first category and re-lays out the grid before the
            // description view is initialized.
            SelectCategory( _buttonsList[0].gameObject );
            CraftDescriptionView.Initialize();

            _craftController.OnSettingsStateChange += OnCraftSettingsChanged;
            _craftController.OnControllerStateChange += OnControllerStateChanged;

            // Called directly after subscribing so the view matches the controller's current state
            // without waiting for the next event.
            OnControllerStateChanged();

            MoneyWidget.Initialize();
            XpLevelWidget.Initialize();
            XpPointsWidget.Initialize();
        }

        private void OnControllerStateChanged()
        {
            // Any other controller state leaves the view state as it was.
            switch ( _craftController.ControllerState )
            {
                case CraftControllerState.CraftSettings: SetViewState( CraftPanelState.CraftingSetup ); break;
                case CraftControllerState.CraftInProgress: SetViewState( CraftPanelState.CraftInProgress ); break;
            }
        }

        private void OnCraftSettingsChanged()
        {
            CraftDescriptionView.UpdateView();
            UpdateItemsView();
        }

        private void SetViewState( CraftPanelState viewState )
        {
            // The description is refreshed only on a real mode change, but the mode is forwarded
            // on every call.
            if ( _viewState != viewState )
            {
                CraftDescriptionView.UpdateView();
            }

            _viewState = viewState;
            CraftDescriptionView.SetViewState( viewState );
        }

        private CraftSlotController CreateCraftSlot( CraftableItem craftableItem )
        {
            // The "CraftSlot" reference must carry CraftSlotController and UIDragScrollView
            // components, or the lookups below return null and the following lines throw.
            var go = AssetResourcesManager.AddChildFromReference( Grid.gameObject, "CraftSlot" );
            var slotCtrl = go.GetComponent<CraftSlotController>();
            slotCtrl.Init( craftableItem );
            slotCtrl.OnSlotClickedAction += OnCraftSlotClicked;
            // Linking each slot to the scroll view lets a drag that starts on a slot scroll the
            // list.
            go.GetComponent<UIDragScrollView>().scrollView = ScrollView;
            return slotCtrl;
        }


        protected override void OnShow()
        {
            Player.PlayerUiController.GameScreenView.SetScreenModeIfItsNotEqualsCurrent( "HUD_Inventory" );
            GameManager.DisplayManager.AddActiveCameraIndependentView( this );

            // Only in setup mode does showing re-sync the category and selection; while a craft
            // runs, the last selection is kept.
            if ( _craftController.ControllerState == CraftControllerState.CraftSettings )
            {
                OnCraftSettingsChanged();
                // For example, if the current item's category is the third button's, that button
                // is highlighted, that category's slots are shown, and the item's slot is marked
                // selected.
                SelectCategoryAndSlot( _craftController.GetCurrentCraftableItem() );
            }

        }

        private void SelectCategoryAndSlot( CraftableItem craftableItem )
        {
            // With no buttons or no current item, nothing changes.
            if ( _buttonsList != null && _buttonsList.Count > 0 && craftableItem != null )
            {
                ItemBase itemBase = craftableItem.Item;
                string _currentCraftCategory = craftableItem.GetItemCraftCategory( );

                for ( int i = 0; i < _buttonsList.Count; i++ )
                {
                    // The first button whose assigned category equals the item's is selected; if
                    // none matches, the previous category stays active.
                    if ( _currentCraftCategory == _buttonsList[i].GetAssignedCraftCategory() )
                    {
                        SelectCategory( _buttonsList[i].gameObject );
                        break;
                    }
                }

                foreach ( var slot in _craftSlots )
                {
                    // Slots are matched by the first entry of Names, not by reference, so every
                    // slot whose item shares that first name is marked selected.
                    slot.Selected( slot.GetCraftableItem().Item.Names[0] == itemBase.Names[0] );
                }
            }
        }

        protected override void OnHide()
        {            
            GameManager.DisplayManager.RemoveActiveCameraIndependentView( this );
        }

        /// <summary>
        /// Also the click handler of every category button, with go being the clicked button; a go
        /// matching no button sets all buttons inactive and keeps the old category.
        /// </summary>
        private void SelectCategory( GameObject go )
        {
            foreach ( var button in _buttonsList )
            {
                if ( button.gameObject == go )
                {
                    button.SetSelection( CategoryActiveColor );
                    _currentCategory = button.GetAssignedCraftCategory();
                }
                else
                {
                    button.SetSelection( CategoryInactiveColor );
                }
            }
            // The level is read fresh on each selection so the slots that become visible show the
            // current locked or unlocked look.
            var playerLevel = GameManager.DataManager.MainGameLogic.GlobalWorldController.PlayerController.PlayerSkillsController.PlayerLevel;
            foreach ( var slot in _craftSlots )
            {
                slot.SetActiveByCategoryAndLevel( _currentCategory, playerLevel );
            }
            //слотов теперь меньше будет, перерасчитываем отображение
            Grid.Reposition();
            // Returns the scroll view to its starting position after the grid changes size, so no
            // stale offset remains.
            ScrollView.ResetPosition();

        }

        /// <summary>
        /// Refreshes the lock colouring of all slots, including slots hidden by category.
        /// </summary>
        private void UpdateItemsView()
        {
            var playerLevel = GameManager.DataManager.MainGameLogic.GlobalWorldController.PlayerController.PlayerSkillsController.PlayerLevel;
            foreach ( var slot in _craftSlots )
            {
                slot.UpdateView( playerLevel );
            }
        }


        public void OnCraftSlotClicked( CraftSlotController craftableItemSlot )
        {
            // Если уже крафтим - нельзя переключить итем
            if ( _craftController.ControllerState == CraftControllerState.CraftInProgress )
            {
                return;
            }

            // Switching is allowed only in setup mode; the highlight is then set locally,
            // comparing slots by reference.
            _craftController.SetCraftableItem( craftableItemSlot.GetCraftableItem() );


            foreach ( var slot in _craftSlots )
            {
                slot.Selected( slot == craftableItemSlot );
            }
        }

        public void InitButtons()
        {
            var buttons = CraftCategoryButtonsRoot.GetComponentsInChildren<CraftCategoryButtonView>();
            foreach ( var button in buttons )
            {
                _buttonsList.Add( button );
                // SelectCategory has the GameObject parameter that UIEventListener's onClick
                // expects.
                UIEventListener.Get( button.gameObject ).onClick += SelectCategory;
            }
        }

        private void Update()
        {
            if ( gameObject.activeInHierarchy )
            {
                // The description view is ticked from here each frame rather than by its own
                // Update.
                CraftDescriptionView.ManualUpdate();
            }
        }

        private void OpenInventoryButtonClicked(GameObject go)
        {
            // Closing first restores the previous screen mode and hides this panel; only then is
            // the inventory panel shown.
            CloseButtonClicked(null);
            Player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel.Show();
        }
        private void CloseButtonClicked(GameObject go)
        {
            Player.PlayerUiController.GameScreenView.SwitchToPreviousScreenMode();
            this.Hide();
        }

        private void OnDestroy()
        {
            // Removes the handlers added during setup so the controller and slots stop calling
            // into the destroyed panel.
            _craftController.OnSettingsStateChange -= OnCraftSettingsChanged;
            _craftController.OnControllerStateChange -= OnControllerStateChanged;

            foreach (var slot in _craftSlots)
            {
                slot.OnSlotClickedAction -= OnCraftSlotClicked;
            }
        }

       
    }
}
