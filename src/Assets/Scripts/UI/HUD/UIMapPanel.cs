/*
 * Map panel that places and turns a player marker over a map texture. Init caches the game
 * manager, wires the close button and works out the marker's scale from the UI root height. After
 * that, Update moves and rotates the marker every frame while the panel is showing, reading the
 * player's transform each time.
 */
using UnityEngine;
using Controllers;

namespace UI.HUD
{
    public class UIMapPanel : UIView
    {
        public UITexture MapTexture;
        public GameObject PlayersPoint;
        public GameObject CloseButton;

        private int _textureSizeXhalf;
        private int _textureSizeYhalf;
        private Vector3 playerWorldPoint;
        private Vector2 playerOnMapPoint;
        private GameManager _gameManager;

        public override void Init(GameManager gameManager)
        {
            _gameManager = gameManager;
            base.Init(gameManager);
            Hideable = false;
            // onPress passes a pressed flag, but the handler hides the panel whatever that flag
            // is.
            UIEventListener.Get(CloseButton.gameObject).onPress += CloseButtonPressed;
            
            // Half the UI root's manual height, less 100 and times 0.76, becomes the map's
            // half-size in UI units. For example, a height of 720 gives (360 − 100) × 0.76 =
            // 197.6, which rounds to 198. X and Y use the same value, so the map scale is square.
            var screenPoint = UIRoot.list[0].manualHeight/2;
            var width = screenPoint - 100;
            _textureSizeXhalf = Mathf.RoundToInt(width*0.76f);
            _textureSizeYhalf = Mathf.RoundToInt(width*0.76f);

            playerWorldPoint = gameManager.DataManager.MainGameLogic.LevelManager.Player.CachedTransform.position;

            // The world yaw is negated onto the UI Z axis so the marker turns in the screen plane
            // as the player turns.
            PlayersPoint.transform.localEulerAngles = new Vector3(0f, 0f, -gameManager.DataManager.MainGameLogic.LevelManager.Player.CachedTransform.rotation.eulerAngles.y);
        }

        private void CloseButtonPressed(GameObject go, bool state)
        {
            Hide();
        }

        private void Update()
        {
            if (IsShowing)
            {
                PlayersPoint.transform.localEulerAngles = new Vector3(0f, 0f, -_gameManager.DataManager.MainGameLogic.LevelManager.Player.CachedTransform.rotation.eulerAngles.y);
                // World X and Z are divided by 3826 and scaled by the half-sizes, so world origin
                // maps to the parent's origin. With a half-size of 198, x = 1913 gives 99.
                playerOnMapPoint = new Vector2(_gameManager.DataManager.MainGameLogic.LevelManager.Player.CachedTransform.position.x / 3826f * _textureSizeXhalf,
                                _gameManager.DataManager.MainGameLogic.LevelManager.Player.CachedTransform.position.z / 3826f * _textureSizeYhalf);
                // Assigning the Vector2 sets the local Z to 0.
                PlayersPoint.transform.localPosition = playerOnMapPoint;
            }
        }
    }
}
