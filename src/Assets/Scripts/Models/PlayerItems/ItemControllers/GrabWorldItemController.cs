/*
 * Holds a WorldItem with its component switched off while carried. Disabling this controller drops
 * the item where it is. An attack throws it along the camera's centre ray and then empties the
 * player's hands. Both release paths turn the item back on, call OnItemDropped and clear the
 * reference, so a second release does nothing.
 */
using Controllers.World.Base;
using UnityEngine;

namespace Models.PlayerItems.ItemControllers
{
    public class GrabWorldItemController : BaseItemController
    {
        private WorldItem _currentWorldItem;

        protected override void OnControllerEnable()
        {
            base.OnControllerEnable();

            GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.GameScreenView.SetScreenMode("HUD_Simple");

            _attackButtonView.IconSprite.spriteName = "ActionPunch";
        }

        protected override void OnControllerDisable()
        {
            JustDropItem();

            _attackButtonView.IconSprite.spriteName = string.Empty;
        }

        public override void AttackStarted()
        {
            base.AttackStarted();
            ThrowItem();
            Player.PlayerEquipmentController.SetEmptyHands();
        }

        public void SetGrabbedWorldItem(WorldItem worldItem)
        {
            _currentWorldItem = worldItem;
            // The item's own component behaviour is paused until it is dropped or thrown.
            _currentWorldItem.enabled = false;
        }

        private void JustDropItem()
        {
            if (_currentWorldItem != null)
            {
                _currentWorldItem.enabled = true;
                _currentWorldItem.OnItemDropped();
                _currentWorldItem = null;
            }
        }

        private void ThrowItem()
        {
            if (_currentWorldItem != null)
            {
                _currentWorldItem.enabled = true;
                _currentWorldItem.OnItemDropped();

                // Viewport (0.5, 0.5) is the screen centre, so the ray points where the camera is
                // aiming.
                var appliedForce = PlayerCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0.0f));
                _currentWorldItem.GetCachedRigidbody()
                    .AddForce(appliedForce.direction * 500);

                _currentWorldItem = null;
            }
        }
    }
}
