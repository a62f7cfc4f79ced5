/*
 * Crosshair widget holding a serialized sprite reference, with no behaviour beyond UiBaseWidget.
 */
namespace Assets.Scripts.UI.GameUi.HUD
{
    using UiBaseControllers;
    using UnityEngine;

    public class UiCrosshairView : UiBaseWidget
    {
        [SerializeField]
        private UISprite _crosshairSprite;
    }
}
