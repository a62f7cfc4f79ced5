/*
 * Flashes a full-screen widget when damage is shown: its alpha rises to a peak, holds, then fades
 * out. ShowDamageEffect restarts the effect only when the flash is not in its rise phase.
 */
using System.Collections;
using UnityEngine;

namespace UI.GameUi.HUD
{
    public class UiScreenEffectsController : MonoBehaviour
    {
        private const float MAX_ALPHA = 0.5f;
        /// <summary>
        /// False during the 0.25 s rise, so repeated hits do not restart the flash then; after the
        /// rise, a new hit restarts the whole effect.
        /// </summary>
        private bool _canInterrupt = true;
        public UIWidget WidgetToFade;
        public float WidgetShowTime;

        public void ShowDamageEffect()
        {
            if (_canInterrupt)
            {
                StopAllCoroutines();
                StartCoroutine(ShowEffectCoroutine());
            }
        }

        private IEnumerator ShowEffectCoroutine()
        {
            _canInterrupt = false;
            WidgetToFade.alpha = 1.0f;
            float fadeTime = 0.0f;
            while (fadeTime < 0.25f)
            {
                fadeTime += Time.deltaTime;
                // Over 0.25 s the alpha ramps from 0 to MAX_ALPHA, since 0.25 × 4 × 0.5 is 0.5.
                WidgetToFade.alpha = fadeTime*4.0f*MAX_ALPHA;
                yield return new WaitForEndOfFrame();
            }
            _canInterrupt = true;
            yield return new WaitForSeconds(WidgetShowTime - 0.5f);
            fadeTime = 1.0f;
            while (fadeTime > 0.0f)
            {
                fadeTime -= Time.deltaTime;
                // The fade-out runs over one second, from 0.5 down to 0.
                WidgetToFade.alpha = fadeTime*MAX_ALPHA;
                yield return new WaitForEndOfFrame();
            }
            WidgetToFade.alpha = 0.0f;
        }
    }
}
