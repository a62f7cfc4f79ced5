/*
 * Pops up a short notice of a resource gain, with an icon, a name and an amount. SetItem fills it
 * from an item holder, localizing the name and prefixing the amount with "+", while SetData takes
 * ready-made strings. Both stop any running fade, show the widget and start a new fade, so a fresh
 * notice restarts the timer instead of overlapping the old one.
 */
using System.Collections;
using Controllers.World.Base;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.HUD {
	
	public class UiResourceIncomeWidget : UiBaseWidget {
	    [SerializeField] UISprite _resourceIcon;
	    [SerializeField] UILabel _resourceNameLabel;
	    [SerializeField] UILabel _resChangedAmount;
        /// <summary>
        /// Handle of the running fade, kept so that a new notice or destruction can stop it.
        /// </summary>
        private Coroutine _fadeCoroutine;

        public void SetItem(ItemHolder addedItem)
	    {
            if (_fadeCoroutine != null)
            {
                StopCoroutine(_fadeCoroutine);
            }

            _resourceIcon.enabled = true;
            GameHelper.SetSprite(_resourceIcon, addedItem.Item.BaseProperties.Icon);
            _resourceNameLabel.text = Localization.Get(addedItem.Item.BaseProperties.LocalizedName);
            _resChangedAmount.text = "+" + addedItem.Amount;

            Enable();
            _fadeCoroutine = StartCoroutine(FadeCoroutine());
        }

	    public void SetData(string spriteName, string amountLabelText, string nameLabelText)
	    {
            if (_fadeCoroutine != null)
            {
                StopCoroutine(_fadeCoroutine);
            }
            
            // A null or empty sprite name hides the icon, so a notice can show text only.
            if (string.IsNullOrEmpty(spriteName))
            {
                _resourceIcon.enabled = false;
            }
            else
            {
                _resourceIcon.enabled = true;
                GameHelper.SetSprite(_resourceIcon, spriteName);
            }
            _resourceNameLabel.text = nameLabelText;
            _resChangedAmount.text = amountLabelText;

            Enable();
            _fadeCoroutine = StartCoroutine(FadeCoroutine());
        }

        private IEnumerator FadeCoroutine()
        {
            // Scales the root up to 1.25 over 0.2 s and back to 1 over the next 0.2 s; the widget
            // then stays for 1.8 s more and is disabled, 2 s after the call.
            TweenScale.Begin(Root.gameObject, 0.2f, new Vector3(1.25f, 1.25f, 1.25f));
            yield return new WaitForSeconds(0.2f);
            TweenScale.Begin(Root.gameObject, 0.2f, Vector3.one);
            yield return new WaitForSeconds(1.8f);
            Disable(false);
        }

        private void OnDestroy()
		{
            if (_fadeCoroutine != null)
            {
                StopCoroutine(_fadeCoroutine);
            }
		}
	}
}
