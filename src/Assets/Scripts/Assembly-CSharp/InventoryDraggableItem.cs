/*
 * Builds the visual for a dragged item: Init copies the slot's item icon and amount into the
 * sprite and the label, and caches the transform.
 */
using Controllers.InventoryData;
using Controllers.World.Base;
using Models.Items;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
	public class InventoryDraggableItem : MonoBehaviour
	{
		public UISprite IconSprite;

		public UILabel ItemAmountLabel;

		/// <summary>
		/// Stays null until Init has run.
		/// </summary>
		public Transform CachedTransform { get; private set; }

		public void Init(ItemHolderSlot itemHolderSlot)
		{
			CachedTransform = base.transform;
			ItemHolder placedItem = itemHolderSlot.PlacedItem;
			// The amount is shown only for stackable items; other items get an empty label.
			if (placedItem.Item.BaseProperties.IsStackable)
			{
				ItemAmountLabel.text = placedItem.Amount.ToString();
			}
			else
			{
				ItemAmountLabel.text = string.Empty;
			}
			GameHelper.SetSprite(IconSprite, placedItem.Item.BaseProperties.Icon);
			GameHelper.SetSpriteSizeByHeight(IconSprite, IconSprite.height, IconSprite.height);
		}
	}
}
