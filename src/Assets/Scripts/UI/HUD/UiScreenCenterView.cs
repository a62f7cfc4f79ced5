/*
 * Holds references to the info log, crosshair and central label at the screen centre.
 */
using UI.GameUi.HUD;
using UnityEngine;

namespace UI.HUD
{
    public class UiScreenCenterView : UiBaseWidget
    {
        public InfoLogTextController InfoLog;
        public UISprite Crosshair;
        public UILabel CentralInfoLabel;
    }
}
