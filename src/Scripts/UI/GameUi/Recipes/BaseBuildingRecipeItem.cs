/*
 * Shows one resource as a title and an icon taken from the item pool entry for resName.
 */
using Assets.Scripts.Models.FactoryManager;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.Recipes
{
	public class BaseBuildingRecipeItem : MonoBehaviour
	{
		public UISprite Icon;
		public UILabel Title;

		public void ShowResource(string resName, string title)
		{
			var itemBase = ItemBasePool.GetItem(resName);
			Title.text = title;
			Icon.spriteName = itemBase.BaseProperties.Icon;
		}
	}
}
