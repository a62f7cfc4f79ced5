/*
 * Shows a dragged inventory item's icon and, for stackable items only, its amount, both taken from
 * the item placed in the given slot. CachedTransform stays null until Init runs.
 */
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    public class InventoryDraggableItem : MonoBehaviour
    {
        public UISprite IconSprite;
        public UILabel ItemAmountLabel;
        public Transform CachedTransform { get; private set; }

        public void Init(ItemHolderSlot itemHolderSlot)
        {
            CachedTransform = transform;
            // Assumes the slot holds an item, since PlacedItem is dereferenced without a null
            // check.
            var item = itemHolderSlot.PlacedItem;
            if (item.Item.BaseProperties.IsStackable)
            { 
                ItemAmountLabel.text = item.Amount.ToString();
            }
            else 
                ItemAmountLabel.text = string.Empty; 
            
            IconSprite.spriteName = item.Item.BaseProperties.Icon;
            GameHelper.SetSpriteSizeByHeight(IconSprite, IconSprite.height, IconSprite.height);
        }
    }
}
