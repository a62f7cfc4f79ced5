using UnityEngine;

namespace Assets.Scripts.UI.HUD
{
    public class UiFishingWidget : UiBaseWidget
    {
        public UILabel DescrLabel;
        public UISprite PosSprite;
        public Color AcceptColor;
        public Color WrongColor;

        private Transform _spriteTransform;
        private Models.PlayerViewController _playerViewController;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            _playerViewController = GameManager.LevelManager.Player;
            Disable();

            _spriteTransform = PosSprite.gameObject.transform;
        }

        public void SetSpritePos(float pos)
        {
            if (pos < -1f)
                pos = -1f;
            if (pos > 1f)
                pos = 1f;

            _spriteTransform.localPosition = new Vector3(pos*140f, 0f, 0f);
            PosSprite.color = Color.Lerp(AcceptColor, WrongColor, Mathf.Abs(pos));
        }

        private void Update()
        {
            if (_playerViewController.IsUnderWater && Root.activeSelf)
            {
                Disable();
            }
        }
    }
}
