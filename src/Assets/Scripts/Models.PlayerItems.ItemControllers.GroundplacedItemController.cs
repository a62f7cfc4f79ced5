/*
 * Lets the player place a ground item. Selecting the item spawns its template prefab at the
 * player's carry point, and the template's GroundPlacementRuntimePlaceSelector is set up to judge
 * the spot. The attack button commits the placement through GroundPlacedItemsManager at the
 * template's current position and rotation, then uses up one item. The rotate and grid buttons
 * adjust the template, and the grid choice is kept in a field so a template spawned later starts
 * in the same mode. The enable hook must run before any placement, because it fetches the manager
 * that both placement and the per-scene limit check read.
 */
using System.Collections.Generic;
using Controllers;
using Models.Interactive;
using Models.Items;
// ReSharper disable SuggestVarOrType_SimpleTypes

namespace Models.PlayerItems.ItemControllers
{
    public class GroundplacedItemController : BaseItemController
    {
        private GroundPlacementRuntimePlaceSelector _groundPlacementRuntimePlaceSelector;
        private GroundPlacedItemsManager _groundPlacedItemsManager;

        /// <summary>
        /// Starts on and is never reset on item change, so the grid choice carries over to the next
        /// template.
        /// </summary>
        private bool _gridModeState = true;

        protected override void OnControllerEnable()
        {
            base.OnControllerEnable();

            _groundPlacedItemsManager =
                GameManager.DataManager.MainGameLogic.LevelManager.PlayerConstructionsManager.GroundPlacedItemsManager;

            GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.GameScreenView
                .SetScreenMode("HUD_Groundplaced");

            _attackButtonView.IconSprite.spriteName = "ActionPunch";
        }

        protected override void OnControllerDisable()
        {
            _attackButtonView.IconSprite.spriteName = string.Empty;
        }

        protected override void OnItemWasSelected(Controllers.World.Base.ItemHolder itemHolder)
        {
            SelectedItem = itemHolder;

            if (!string.IsNullOrEmpty(itemHolder.Item.PrefabsProperties.TemplatePrefab))
            {
                // Only items with a template prefab get a spawned template and a new selector;
                // otherwise the selector field keeps whatever it held before.
                HandsController.InstantiatedWeapon = AssetResourcesManager.InstantiateFromReferenceScaleSaving(
                    itemHolder.Item.PrefabsProperties.TemplatePrefab, Player.WorldInteractionController.CarryObjectPoint);

                _groundPlacementRuntimePlaceSelector =
                    HandsController.InstantiatedWeapon.GetComponent<GroundPlacementRuntimePlaceSelector>();
                _groundPlacementRuntimePlaceSelector.Init(Player);
                _groundPlacementRuntimePlaceSelector.SetGridMode(_gridModeState);
            }
        }

        public override void AttackStarted()
        {
            base.AttackStarted();

            // The template check comes first, so the && short-circuit skips the selector calls
            // when the item has no template.
            if (!string.IsNullOrEmpty(SelectedItem.Item.PrefabsProperties.TemplatePrefab) &&
                _groundPlacementRuntimePlaceSelector.CanPlaceHere() && CanPlaceThisType())
            {
                CreateBaseGroundObject(SelectedItem.Item, _groundPlacementRuntimePlaceSelector.gameObject);
            }
        }

        public override void RotateClicked()
        {
            base.RotateClicked();

            if (_groundPlacementRuntimePlaceSelector != null)
            {
                _groundPlacementRuntimePlaceSelector.RotateTemplate(15f);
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

        private void CreateBaseGroundObject(ItemBase item, UnityEngine.GameObject referenceObj)
        {
            // Rotation is passed as the Euler angles of the template's transform; the item count
            // drops by one only after the placement call.
            _groundPlacedItemsManager.PlaceGroundPlacedObjectFromTemplate(item, referenceObj.transform.position,
                                                                          referenceObj.transform.rotation.eulerAngles);
            ReduceItemAmount(1);
        }

        private bool CanPlaceThisType()
        {
            // A MaxCountOnScene of zero or less means no limit, so the scan is skipped. Example:
            // with a limit of 2 and two placed entries whose names match, the second match brings
            // the count to 2, shows the notice for 2 seconds and refuses.
            if (SelectedItem.Item.BaseProperties.MaxCountOnScene > 0)
            {
                int currentCount = 0;

                foreach (KeyValuePair<GroundPlacedBase, string> placedGround in _groundPlacedItemsManager.PlacedItems)
                {
                    // The dictionary value holds a placed object's name; an entry counts when it
                    // equals any of the selected item's names.
                    if (SelectedItem.Item.Names.Contains(placedGround.Value))
                    {
                        currentCount++;

                        if (currentCount >= SelectedItem.Item.BaseProperties.MaxCountOnScene)
                        {
                            Player.PlayerUiController.ShowNotification(Localization.Get("ui-reached_max_item_on_scene"), 2f);
                            return false;
                        }
                    }
                }
            }

            return true;
        }
    }
}
