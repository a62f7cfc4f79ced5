/*
 * Fades out a scope overlay when the widget is enabled. The fade widget's alpha tweens from opaque
 * to 0 over 0.3 seconds, and disabling the widget sets it back to opaque for the next use.
 */
using DG.Tweening;
using UnityEngine;

namespace UI.GameUi.HUD
{
    public class SniperRifleAimView : UiBaseWidget
    {
        [SerializeField] private UIWidget _fade;
        
        protected override void OnInitialize()
        {
            base.OnInitialize();
        }
        protected override void OnWidgetEnable() {
            DOTween.ToAlpha(() => _fade.color, value => _fade.color = value, 0, 0.3f);
        }

        protected override void OnWidgetDisable() {
            _fade.alpha = 1;
        }
    }
}
