/*
 * Shows the simple HUD when the farming item controller is enabled; attacking uses only the base
 * controller's behaviour.
 */
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.TimeModels;
using UnityEngine;

namespace Assets.Scripts.Models.PlayerItems.ItemControllers
{
    public class FarmingItemController : BaseItemController
    {
        protected override void OnControllerEnable()
        {
            base.OnControllerEnable();
            GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.GameScreenView
                .SetScreenMode("HUD_Simple");
        }

        /// <summary>
        /// Empty override: selecting this item runs no code here and does not call the base method.
        /// </summary>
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
