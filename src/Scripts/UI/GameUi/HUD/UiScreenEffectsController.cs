/*
 * Flashes a UI widget as a damage effect, with one coroutine that ramps its alpha up, holds, then
 * fades it to zero. A new ShowDamageEffect call restarts the effect only after the ramp-up ends,
 * because _canInterrupt stays false during it.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.HUD
{
	public class UiScreenEffectsController : MonoBehaviour
	{
		public UIWidget WidgetToFade;
		public float WidgetShowTime;

		private const float MAX_ALPHA = 0.5f;

		private bool _canInterrupt = true;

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
			var fadeTime = 0.0f;

			while (fadeTime < 0.25f)
			{
				fadeTime += Time.deltaTime;
				// Over 0.25 s alpha rises from 0 to MAX_ALPHA; at fadeTime 0.125 it is 0.125 * 4 *
				// 0.5 = 0.25.
				WidgetToFade.alpha = fadeTime * 4f * MAX_ALPHA;
				yield return new WaitForEndOfFrame();
			}

			_canInterrupt = true;
			// With WidgetShowTime 2, the hold lasts 1.5 s, before a fade of about one second.
			yield return new WaitForSeconds(WidgetShowTime - 0.5f);

			fadeTime = 1.0f;
			while (fadeTime > 0.0f)
			{
				fadeTime -= Time.deltaTime;
				WidgetToFade.alpha = fadeTime * MAX_ALPHA;
				yield return new WaitForEndOfFrame();
			}
			WidgetToFade.alpha = 0;
		}
	}
}
