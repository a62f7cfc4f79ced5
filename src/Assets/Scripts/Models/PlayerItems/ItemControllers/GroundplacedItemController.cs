/*
 * Lets the player hold a placement template for a ground-placed item and put copies of it into the
 * world. Selecting an item spawns its template prefab at the carry point and sets up the
 * template's place selector with the remembered grid mode. An attack places a world object at the
 * template's position and rotation when the selector allows it, then removes one item from the
 * stack. Rotate and grid clicks are forwarded to the selector only when one exists.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Creatures.PlayerControllers.ActionLogicHelpers;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Items;
using UnityEngine;

namespace Assets.Scripts.Models.PlayerItems.ItemControllers
{
	public class GroundplacedItemController : BaseItemController
    {
        private GroundPlacementRuntimePlaceSelector _groundPlacementRuntimePlaceSelector;

		/// <summary>
		/// Grid mode starts on. It is kept across selections so that each new template starts with
		/// the grid state the player last chose.
		/// </summary>
		private bool _gridModeState = true;

		protected override void OnControllerEnable()
		{
			base.OnControllerEnable();
			GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.GameScreenView.SetScreenMode("HUD_Groundplaced");
        }

		protected override void OnItemWasSelected(ItemHolder itemHolder)
		{
			SelectedItem = itemHolder;
    		// Items with an empty template prefab get no template and no selector. AttackStarted
    		// checks the same condition before it uses the selector.
    		if (!string.IsNullOrEmpty(itemHolder.Item.PrefabsProperties.TemplatePrefab))
    		{
                HandsController.InstantiatedWeapon = AssetResourcesManager.InstantiateFromReferenceScaleSaving(
                    itemHolder.Item.PrefabsProperties.TemplatePrefab,
                    Player.WorldInteractionController.CarryObjectPoint);
                _groundPlacementRuntimePlaceSelector = HandsController.InstantiatedWeapon
                    .GetComponent<GroundPlacementRuntimePlaceSelector>();
                _groundPlacementRuntimePlaceSelector.Init(Player);
                _groundPlacementRuntimePlaceSelector.SetGridMode(_gridModeState);
            }
        }

		public override void AttackStarted()
		{
			base.AttackStarted();
			if (!string.IsNullOrEmpty(SelectedItem.Item.PrefabsProperties.TemplatePrefab) &&
                _groundPlacementRuntimePlaceSelector.CanPlaceHere())
			{
                // The object is placed from the template's own transform, so it lands where the
                // player sees the template.
                CreateBaseGroundObject(SelectedItem.Item, _groundPlacementRuntimePlaceSelector.gameObject);
			}
		}
        public override void RotateClicked()
        {
            base.RotateClicked();
            if (_groundPlacementRuntimePlaceSelector != null)
            {
                // Each click passes 15 to RotateTemplate, so repeated clicks turn the template in
                // equal steps.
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
        private void CreateBaseGroundObject(ItemBase item, GameObject referenceObj)
		{
			GameManager.DataManager.MainGameLogic.LevelManager.PlayerConstructionsManager.GroundPlacedItemsManager.PlaceGroundPlacedObjectFromTemplate(
                item, referenceObj.transform.position, referenceObj.transform.rotation.eulerAngles);
			// One item is taken from the stack only after a placement has been requested.
			ReduceItemAmount(1);
		}
	}
}
