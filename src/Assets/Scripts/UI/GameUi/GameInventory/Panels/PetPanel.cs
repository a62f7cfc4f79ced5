/*
 * Shows a dog pet's energy and hunger bars and lets the player switch it between following the
 * player and walking around. It also exposes the pet's feeder slot. OnInitialize takes the pet
 * from the show parameters, colors the two mode buttons from the pet's current state, binds the
 * feeder slot view and subscribes to the slot's item changes. Update then redraws both bars every
 * frame, and OnDestroy removes the slot subscription.
 */
using Controllers.Characters.LifeForm.Pet;
using Models.StaticData;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
    public class PetPanel : UiBasePanelView
    {
        
        [SerializeField]
        private UISprite _energyProgress;
        [SerializeField]
        private UISprite _hungerProgress;
        [SerializeField]
        private GameObject _followButton;
        [SerializeField]
        private UISprite _followButtonBackground;
        [SerializeField]
        private GameObject _walfAroundButton;
        [SerializeField]
        private UISprite _walfAroundButtonBackground;

        /// <summary>
        /// Assigned only from the "pet_data" show parameter. It stays null if the panel closed
        /// early, which is why Update, OnDestroy and the click handlers check it.
        /// </summary>
        private DogPet _pet;

        [SerializeField]
        private ItemHolderSlotViewController _feederSlotView;

        private Color _selectedColor;
        private Color _unselectedColor;
        
        protected override void OnInitialize()
        {
            base.OnInitialize();

            // Without a "pet_data" entry there is no pet to show, so the panel closes before any
            // listener is attached or _pet is set.
            if (ShowParams == null || !ShowParams.ContainsKey("pet_data"))
            {
                Close();
                return;
            }

            // The colors are loaded before the buttons are painted below, and both click handlers
            // reuse them.
            _unselectedColor = GameColorSchemesData.GetColor("item_holder_unselected");
            _selectedColor = GameColorSchemesData.GetColor("item_holder_selected");
            UIEventListener.Get(_followButton).onClick += OnFollowButtonClicked;
            UIEventListener.Get(_walfAroundButton).onClick += OnWalkAroundButtonClicked;
            _pet = (DogPet) ShowParams["pet_data"];

            // Any state other than FollowByPlayer is shown as walk-around being selected.
            if (_pet.CurrentState == DogPet.PetState.FollowByPlayer)
            {
                _followButtonBackground.color = _selectedColor;
                _walfAroundButtonBackground.color = _unselectedColor;
            }
            else
            {
                _walfAroundButtonBackground.color = _selectedColor;
                _followButtonBackground.color = _unselectedColor;
            }
            
            
            // The slot view is initialized before it gets the slot. UpdateSlot draws the current
            // content once, and after that the change event keeps it current.
            _feederSlotView.Initialize();
            _feederSlotView.SetItemHolderSlot(_pet.FeederHolderSlot);
            UpdateSlot();
            _pet.FeederHolderSlot.OnItemChange += UpdateSlot;
            
        }

        private void Update()
        {
            if (_pet != null)
            {
                // Energy and hunger are read as 0–100 values and mapped to a 0–1 fill. Hunger is
                // inverted, so Hunger 30 gives a fill of 0.7 and the bar shrinks as hunger grows.
                _energyProgress.fillAmount = _pet.Energy / 100f;
                _hungerProgress.fillAmount = (100 - _pet.Hunger) / 100f;
            }
        }

        private void OnDestroy()
        {
            // Covers the early-close path, where _pet is never assigned.
            if (_pet != null && _pet.FeederHolderSlot != null)
            {
                _pet.FeederHolderSlot.OnItemChange -= UpdateSlot;
                
            }
        }

        public void UpdateSlot()
        {
            _feederSlotView.UpdateView();
        }

        private void OnFollowButtonClicked(GameObject go)
        {
            // The buttons are recolored before the pet is told, so the highlight moves even when
            // _pet is null.
            _followButtonBackground.color = _selectedColor;
            _walfAroundButtonBackground.color = _unselectedColor;
            if (_pet != null)
            {
                _pet.ChangeState(DogPet.PetState.FollowByPlayer);
            }
        }
        
        private void OnWalkAroundButtonClicked(GameObject go)
        {
            _walfAroundButtonBackground.color = _selectedColor;
            _followButtonBackground.color = _unselectedColor;
            if (_pet != null)
            {
                _pet.ChangeState(DogPet.PetState.WalkAround);
            }
        }
        
    }
}
