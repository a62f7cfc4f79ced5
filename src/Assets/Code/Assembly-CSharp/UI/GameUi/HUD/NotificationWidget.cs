/*
 * Drops a text banner down from its rest position and raises it again after a timeout. Show starts
 * a 0.7 s bouncing tween. The countdown starts only when that tween completes and sets _isShowing,
 * which also triggers a short vibration. OnUpdate starts Hide once the timer runs out. Hide's 0.2
 * s return tween clears both flags when it finishes.
 */
namespace UI.GameUi.HUD
{
    using DG.Tweening;
    using global::UI;
    using System;
    using UnityEngine;
    using Utility;

    public class NotificationWidget : UiBaseWidget
    {
        [SerializeField]
        private UILabel _label;
        [SerializeField]
        private UIWidget _widget;
        private float _timer;
        private bool _isShowing;
        private bool _inHiding;
        private Tweener _showingTween;
        private Tweener _hidingTween;
        private Vector3 _startPos;
        private Vector3 _showingPos;

        private void Awake()
        {
            this._startPos = this._widget.cachedTransform.localPosition;
            // The shown position is 158 units below rest: a rest y of 10 gives a shown y of -148.
            this._showingPos = this._widget.cachedTransform.localPosition + (Vector3.down * 158f);
        }

        private void Hide()
        {
            // Both flags are cleared only on completion, so the banner still counts as showing
            // while it slides back.
            this._hidingTween = this._widget.cachedTransform.DOLocalMove(this._startPos, 0.2f, false).OnComplete<Tweener>(delegate {
                this._inHiding = false;
                this._isShowing = false;
            });
        }

        private void OnShow(string text, float timeout)
        {
            this._timer = timeout;
            this._label.text = text.ToUpper();
            this._showingTween = this._widget.cachedTransform.DOLocalMove(this._showingPos, 0.7f, false).SetEase<Tweener>(Ease.OutBounce).OnComplete<Tweener>(delegate {
                this._isShowing = true;
                VibratorWrapper.Vibrate(0.07f);
            });
        }

        protected override void OnUpdate(float timeDelta)
        {
            if (this._isShowing)
            {
                this._timer -= Time.deltaTime;
                // _inHiding stops a new hide tween from starting on every frame until the first
                // one finishes.
                if ((this._timer <= 0f) && !this._inHiding)
                {
                    this._inHiding = true;
                    this.Hide();
                }
            }
        }

        private void ResetNotification()
        {
            // Kill(false) stops the tweens without completing them, so the flags and the position
            // are reset here by hand.
            this._showingTween.Kill(false);
            this._hidingTween.Kill(false);
            this._isShowing = false;
            this._inHiding = false;
            this._widget.cachedTransform.localPosition = this._startPos;
        }

        public void Show(string text, float timeout = 3f)
        {
            if (this._isShowing)
            {
                // The old banner snaps back to rest, so the new text drops in from the top again.
                this.ResetNotification();
            }
            this.OnShow(text, timeout);
        }
    }
}
