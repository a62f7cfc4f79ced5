/*
 * Whenever this object is enabled, fits the icon into a 90x90 box from its native size.
 */
using Assets.Scripts.UI;
using UnityEngine;

public class GetItemButtonController : MonoBehaviour 
{
	public UISprite IconSprite;

	private void OnEnable ()
	{
		GameHelper.SetSpriteSizeByHeight(IconSprite, 90, 90);
	}
}
