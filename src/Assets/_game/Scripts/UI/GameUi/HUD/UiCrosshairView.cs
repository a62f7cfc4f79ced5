/*
 * Holds only a reference to the crosshair sprite, set in the inspector.
 */
using Controllers.Characters.PlayerControllers;
using DG.Tweening;
using UnityEngine;

namespace UI.GameUi.HUD
{
    public class UiCrosshairView : UiBaseWidget
    {
        [SerializeField] private UISprite _crosshairSprite;
    }
}
