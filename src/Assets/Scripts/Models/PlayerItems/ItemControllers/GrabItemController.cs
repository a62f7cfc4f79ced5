/*
 * Lets the player carry a grabbed object and put it down on the ground. When an object is grabbed,
 * a GroundPlacementRuntimePlaceSelector is attached to it, and its collider is switched off while
 * it is held. Rotate and grid input go to that selector while it exists. An attack, or disabling
 * this controller, runs PlaceItem: it removes the selector, turns the collider back on and hands
 * the object to the world interaction controller. An attack then also empties the player's hands.
 */
using Controllers;
using UnityEngine;

namespace Models.PlayerItems.ItemControllers
{
    public class GrabItemController : BaseItemController
    {
        private GroundPlacementRuntimePlaceSelector _groundPlacementRuntimePlaceSelector;
        private Collider _grabbedItemCollider;

        /// <summary>
        /// Starts as true and is kept between grabs, so each new selector gets the grid mode that
        /// was last chosen.
        /// </summary>
        private bool _gridModeState = true;

        protected override void OnControllerEnable()
        {
            base.OnControllerEnable();

            GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.GameScreenView.SetScreenMode("HUD_Groundplaced");

            _attackButtonView.IconSprite.spriteName = "ActionPunch";
        }

        protected override void OnControllerDisable()
        {
            // Placing on disable means a held object is put down however the controller gets
            // switched off.
            PlaceItem();

            _attackButtonView.IconSprite.spriteName = string.Empty;
        }

        public override void AttackStarted()
        {
            base.AttackStarted();
            PlaceItem();
            Player.PlayerEquipmentController.SetEmptyHands();
        }

        public void SetGrabbedItem(Transform grabbedTransform)
        {
            _grabbedItemCollider = grabbedTransform.GetComponent<Collider>();
            
            _groundPlacementRuntimePlaceSelector = grabbedTransform.gameObject.AddComponent<GroundPlacementRuntimePlaceSelector>();
            // This is the pivot's height above the bottom of the collider bounds. For example, a
            // pivot at y=1 with bounds centre 1.5 and height 2 gives 1 - 1.5 + 1 = 0.5.
            _groundPlacementRuntimePlaceSelector.ObjectHeight = grabbedTransform.position.y -
                                                                _grabbedItemCollider.bounds.center.y +
                                                                _grabbedItemCollider.bounds.size.y / 2;
            _groundPlacementRuntimePlaceSelector.Init(Player);
            _groundPlacementRuntimePlaceSelector.SetGridMode(_gridModeState);

            if (_grabbedItemCollider != null)
            {
                // The collider stays off while the object is carried, and PlaceItem turns it back
                // on.
                _grabbedItemCollider.enabled = false;
            }
        }

        public override void RotateClicked()
        {
            base.RotateClicked();
            if (_groundPlacementRuntimePlaceSelector != null)
            {
                // Each click turns the template by 15.
                _groundPlacementRuntimePlaceSelector.RotateTemplate(15);
            }
        }

        public override void GridClicked(bool state)
        {
            base.GridClicked(state);
            _gridModeState = state;
            if (_groundPlacementRuntimePlaceSelector != null)
            {
                _groundPlacementRuntimePlaceSelector.SetGridMode(_gridModeState);
            }
        }

        /// <summary>
        /// The selector is removed first, so it no longer moves the object before the collider
        /// comes back and the ground placement runs. Clearing the collider field stops a second
        /// call from touching the same collider again.
        /// </summary>
        private void PlaceItem()
        {
            if (_groundPlacementRuntimePlaceSelector != null)
            {
                Object.Destroy(_groundPlacementRuntimePlaceSelector);
            }

            if (_grabbedItemCollider != null)
            {
                _grabbedItemCollider.enabled = true;
                _grabbedItemCollider = null;
            }

            Player.WorldInteractionController.PlaceMoveableItemToTheGround();
        }
    }
}
