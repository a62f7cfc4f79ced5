/*
 * Shows text at full opacity and fades it to transparent over a given number of seconds using a
 * coroutine. A new SetText stops any running fade and starts again from full opacity. Disable
 * stops the fade and hides the text at once.
 */
namespace UI.ShopUi
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class UiFadeOutLabel : MonoBehaviour
    {
        [SerializeField]
        private UILabel _textLabel;
        private Coroutine _fadeCoroutine;

        public void SetText(string textToShow, float secondsToFade)
        {
            // Unity cannot start a coroutine on an inactive object, so text sent while inactive is
            // dropped and the label keeps its old state.
            if (!gameObject.activeInHierarchy)
                return;

            // Stopping the old fade first keeps two coroutines from writing alpha at the same
            // time.
            if (_fadeCoroutine != null)
                StopCoroutine(_fadeCoroutine);

            _textLabel.text = textToShow;
            _textLabel.alpha = 1f;

            _fadeCoroutine = StartCoroutine(FadeTextCoroutine(secondsToFade));
        }

        private IEnumerator FadeTextCoroutine(float secondsToFade)
        {
            float remainingFadeTime = secondsToFade;
            // With zero or negative seconds the loop is skipped and the text stays fully visible.
            while (remainingFadeTime > 0)
            {
                remainingFadeTime -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
                // Alpha is the remaining time over the total, so 1.5 of 2 seconds left gives 0.75,
                // and on the last pass the remainder can fall below zero.
                _textLabel.alpha = remainingFadeTime / secondsToFade;
            }

            _fadeCoroutine = null;
        }

        public void Disable()
        {
            if (_fadeCoroutine != null)
                StopCoroutine(_fadeCoroutine);

            _textLabel.alpha = 0f;
        }
    }
}
