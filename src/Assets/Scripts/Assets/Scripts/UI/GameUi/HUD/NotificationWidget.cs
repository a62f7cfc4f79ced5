/*
 * Slides a text banner down into view, holds it for a timeout, then slides it back up. Show starts
 * a bouncing move tween, and only when that tween completes does the widget count as showing,
 * which starts the countdown in OnUpdate. When the timer runs out, Hide tweens back to the start
 * position and clears both flags when it completes. Calling Show while a banner is fully shown
 * kills both tweens and snaps back to the start before the new text animates in.
 */
using UI.GameUi.HUD;
using UnityEngine;
using DG.Tweening;
using Utility;

namespace Assets.Scripts.UI.GameUi.HUD
{
    public class NotificationWidget : UiBaseWidget
    {
        [SerializeField] private UILabel _label = null; 
        [SerializeField] private UIWidget _widget = null;
        
        private float _timer;
        private bool _isShowing;
        private bool _inHiding;
        private Tweener _showingTween;
        private Tweener _hidingTween;
        private Vector3 _startPos;
        private Vector3 _showingPos;
        
        private void Awake()
        {
            _startPos = _widget.cachedTransform.localPosition;
            // The shown position is 158 units below the resting position, so Awake must run before
            // any Show.
            _showingPos = _widget.cachedTransform.localPosition + Vector3.down * 158;
        }

        public void Show(string text, float timeout = 3f)
        {
            if (_isShowing)
            {
                ResetNotification();
            }

            OnShow(text, timeout);
        }

        private void ResetNotification()
        {
            // Kill(false) stops the tweens without completing them, so their OnComplete callbacks
            // do not run; the flags and position are reset by hand below.
            _showingTween.Kill(false);
            _hidingTween.Kill(false);
            _isShowing = false;
            _inHiding = false;
            _widget.cachedTransform.localPosition = _startPos;
        }

        private void OnShow(string text, float timeout)
        {
            _timer = timeout;
            // Text is always shown upper-cased.
            _label.text = text.ToUpper();
            _showingTween = _widget.cachedTransform.DOLocalMove(_showingPos, 0.7f).SetEase(Ease.OutBounce).OnComplete(() =>
            {
                _isShowing = true;
                VibratorWrapper.Vibrate(0.07f);
            });
        }

        protected override void OnUpdate(float timeDelta)
        {
            if (!_isShowing) return;
            _timer -= Time.deltaTime;
            // The timer only counts down once the show tween has finished. _inHiding stops a
            // second Hide on later frames, because _isShowing stays true until the hide tween
            // completes.
            if (!(_timer <= 0) || _inHiding) return;
            _inHiding = true;
            Hide();
        }

        private void Hide()
        {
            _hidingTween = _widget.cachedTransform.DOLocalMove(_startPos, 0.2f).OnComplete(() =>
            {
                _inHiding = false;
                _isShowing = false;
            });
        }
    }
}
