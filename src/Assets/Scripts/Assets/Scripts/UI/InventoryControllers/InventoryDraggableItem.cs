/*
 * Fills a dragged item's visual with its localized name, amount and icon sprite, then passes the
 * icon and its current height to GameHelper.SetSpriteSizeByHeight.
 */
using UnityEngine;

public class InventoryDraggableItem : MonoBehaviour
{
    public UISprite IconSprite;
    public UILabel ItemNameLabel;
    public UILabel ItemAmountLabel;

    public void Init(ItemHolder itemHolder)
    {
        ItemNameLabel.text = Localization.Get(itemHolder.Item.LocalizedName);
        ItemAmountLabel.text = itemHolder.Amount.ToString();
        IconSprite.spriteName = itemHolder.Item.IconSprite;
        GameHelper.SetSpriteSizeByHeight(IconSprite, IconSprite.height);
    }
}
