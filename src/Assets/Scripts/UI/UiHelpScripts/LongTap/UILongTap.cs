namespace UI.UiHelpScripts.LongTap
{
    using UnityEngine;

    /// <summary>
    /// Finds long taps on its object: when the object is held pressed for LongTapDuration seconds the views of the
    /// object that can take a long tap get OnLongTap; on release they get OnLongTapCanceled.
    /// </summary>
    public class UILongTap : MonoBehaviour
    {
        public float LongTapDuration = 0.5f;

        private bool _pressed;
        private bool _longTapDone;
        private float _pressedTime;

        // NGUI sends OnPress to the pressed object
        void OnPress(bool isPressed)
        {
            if (isPressed)
            {
                _pressed = true;
                _longTapDone = false;
                _pressedTime = 0f;
                foreach (var target in GetComponents<ICanUiLongTap>())
                {
                    target.OnLongTapStart(LongTapDuration);
                }
            }
            else if (_pressed)
            {
                _pressed = false;
                foreach (var target in GetComponents<ICanUiLongTap>())
                {
                    target.OnLongTapCanceled();
                }
            }
        }

        void Update()
        {
            if (!_pressed || _longTapDone)
            {
                return;
            }

            _pressedTime += Time.deltaTime;
            if (_pressedTime >= LongTapDuration)
            {
                _longTapDone = true;
                foreach (var target in GetComponents<ICanUiLongTap>())
                {
                    target.OnLongTap(gameObject);
                }
            }
        }
    }
}
