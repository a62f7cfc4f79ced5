/*
 * Each frame, this projects TargetGo's world position through the player camera and moves this
 * object's label to the matching UI position, 100 units higher. The label is hidden whenever the
 * target falls outside the screen or behind the camera.
 */
using Assets.Scripts.Controllers;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameWidgets
{
    public class AnimalTestText : MonoBehaviour
    {
        public GameManager GameManager;
        public GameObject TargetGo;

        private GameManager _gameManager;
        private UILabel Label;
        private float height;
        private float width;
	
        private void Start ()
        {
            // Reads the GameManager component off the assigned GameManager's GameObject.
            _gameManager = GameManager.GetComponent<GameManager>();
            Label = GetComponent<UILabel>();
            // Screen size is captured once here, so a later resolution change is not picked up.
            width = Screen.width;
            height = Screen.height;
        }
	
        private void Update ()
        {
            if(TargetGo != null && GameManager != null && Label != null)
            {
                var widthHeightRatio = width / height;

                var target = _gameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerCameraFxController.PlayerCamera.WorldToScreenPoint(TargetGo.transform.position);

                // Negative z means the point is behind the camera.
                if(target.x < 0 || target.y < 0 || target.x > width || target.y > height || target.z < 0)
                {
                    Label.enabled = false;
                }
                else
                {
                    Label.enabled = true;
                    float xPosRatio = target.x / width;
                    float yPosRatio = target.y / height;
                    // Example: activeHeight 720 gives widgetHeight 360. At 1920x1080, widgetWidth
                    // is 360 × 1.78 ≈ 640. A target at screen centre (ratios 0.5, 0.5) maps to (0,
                    // 0), then (0, 100) after the offset.
                    var widgetHeight = UIRoot.list[0].activeHeight / 2f;
                    var widgetWidth = (widgetHeight) * widthHeightRatio;
                    Vector2 result = new Vector2(Mathf.Lerp(-widgetWidth, widgetWidth, xPosRatio), Mathf.Lerp(-widgetHeight, widgetHeight, yPosRatio));
                    result += new Vector2(0, 100);
                    Label.gameObject.transform.localPosition = result;
                }
            }
        }
    }
}
