/*
 * The only behaviour of its own is switching the HUD to its simple layout when enabled; selecting
 * an item does nothing, and attacking runs only the base behaviour.
 */
using Controllers.World.Base;
using Models.Items;
using UnityEngine;

namespace Models.PlayerItems.ItemControllers
{
	public class FarmingItemController : BaseItemController
	{
		public FarmingItemController()
				: base()
			{
			}
		

		protected override void OnControllerEnable()
		{
			base.OnControllerEnable();
			GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.GameScreenView.SetScreenMode("HUD_Simple");
		}

		protected override void OnItemWasSelected(ItemHolder itemHolder)
		{
			
		}

		public override void AttackStarted()
		{
			base.AttackStarted();
		}

		private void CreateFarmingGroundObject(ItemBase item, GameObject referenceObj)
		{
		}
	}
}
