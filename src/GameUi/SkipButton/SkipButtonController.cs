/*
 * Holds inspector references to a money icon sprite and skip price label.
 */
using UnityEngine;

public class SkipButtonController : MonoBehaviour {
	public UISprite MoneyIcon;
	public UILabel SkipPriceLabel;
}
