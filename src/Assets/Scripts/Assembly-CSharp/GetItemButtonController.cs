/*
 * Resizes the icon sprite with a 90 by 90 bound every time the button is enabled.
 */
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
	public class GetItemButtonController : MonoBehaviour
	{
		public UISprite IconSprite;

		private void OnEnable()
		{
			GameHelper.SetSpriteSizeByHeight(IconSprite, 90, 90);
		}
	}
}
