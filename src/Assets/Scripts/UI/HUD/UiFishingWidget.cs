/*
 * Fishing indicator with a marker that slides left or right and changes colour with how far it is
 * from centre. It starts hidden, and Update hides it whenever the player goes underwater while it
 * is shown.
 */
using UI.GameUi.HUD;
using UnityEngine;

namespace UI.HUD
{
    public class UiFishingWidget : UiBaseWidget
    {
        public UILabel DescrLabel;
        public UISprite PosSprite;
        public Color AcceptColor;
        public Color WrongColor;

        private Transform _spriteTransform;
        private Controllers.Characters.PlayerControllers.PlayerViewController _playerViewController;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            _playerViewController = GameManager.DataManager.MainGameLogic.LevelManager.Player;
            Disable();

            // The transform is cached here, so SetSpritePos needs Initialize to have run.
            _spriteTransform = PosSprite.gameObject.transform;
        }

        public void SetSpritePos(float pos)
        {
            if (pos < -1f)
                pos = -1f;
            if (pos > 1f)
                pos = 1f;

            // After clamping, the position moves the marker up to 140 units either side. At 0.5
            // the marker sits at x = 70, with its colour halfway from AcceptColor to WrongColor.
            _spriteTransform.localPosition = new Vector3(pos*140f, 0f, 0f);
            PosSprite.color = Color.Lerp(AcceptColor, WrongColor, Mathf.Abs(pos));
        }

        private void Update()
        {
            if (_playerViewController.PlayerMovementController.UnderWaterMode && Root.activeSelf)
            {
                Disable();
            }
        }
    }
}
