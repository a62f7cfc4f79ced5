/*
 * Keeps a UILabel floating above a target object. Each frame it projects the target through the
 * player's camera and hides the label when the point is off screen or behind the camera. Otherwise
 * it maps the pixel position into local coordinates of the first UIRoot, raised by 100 units.
 */
using Controllers;
using UnityEngine;

namespace UI.GameUi.GameWidgets
{

    public class AnimalTestText : MonoBehaviour
    {
        public GameManager GameManager;
        public GameObject TargetGo;

        private GameManager _gameManager;

        private UILabel Label;
        private float height;
        private float width;

        private void Start()
        {
            _gameManager = GameManager.GetComponent<GameManager>();
            Label  = GetComponent<UILabel>();

            // Screen size is read once in Start, and every later frame uses these stored values.
            width = Screen.width;
            height = Screen.height;
        }


        private void Update()
        {

            if (TargetGo != null && GameManager != null && Label  != null)
            {
                float aspect = width/ height;

                var screenPoint = _gameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerCameraFxController.PlayerCamera.WorldToScreenPoint(TargetGo.transform.position);

                // A z below 0 means the target is behind the camera.
                if (screenPoint.x < 0 || screenPoint.y < 0 || screenPoint.x > width || screenPoint.y > height || screenPoint.z < 0)
                {
                    Label.enabled = false;
                    return;
                }
                else
                {
                    Label.enabled = true;
                }

                float xClamp = screenPoint.x / width;
                float yClamp = screenPoint.y / height;

                // Half of the UI root's active height, with the half-width derived from the screen
                // aspect. Example: a 1920x1080 screen with activeHeight 1080 gives h=540 and
                // w=960. A point at (1440, 270) gives fractions 0.75 and 0.25, so Lerp yields
                // (480, -270), or (480, -170) after the offset.
                float h = UIRoot.list[0].activeHeight / 2.0f;
                float w = h * aspect;

                var finalPos = new Vector2(
                    Mathf.Lerp(-w, w, xClamp),
                    Mathf.Lerp(-h, h, yClamp));

               
                
                finalPos =  finalPos + new Vector2(0, 100);

                Label.gameObject.transform.localPosition = finalPos;

            }
        }
    }
}
