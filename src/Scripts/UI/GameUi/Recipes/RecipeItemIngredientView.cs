/*
 * Shows one recipe ingredient as an item icon with its required amount.
 */
using Assets.Scripts.Models.FactoryManager;
using Assets.Scripts.Models.Items;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.Recipes
{
	public class RecipeItemIngredientView : MonoBehaviour
	{
		[SerializeField]
		private UISprite _itemIcon;
		
		[SerializeField]
		private UILabel _itemAmount;

		public void SetItem(ItemBase item, int amount)
		{
			// The height is read before the sprite changes and then reused as both size values.
			var size = _itemIcon.height;
			_itemIcon.spriteName = item.BaseProperties.Icon;
			GameHelper.SetSpriteSizeByHeight(_itemIcon, size, size);
			_itemAmount.text = amount.ToString();
		}
	}
}
