/*
 * For breakable items, fills a bar to the holder's Condition and tints it from red to green;
 * non-breakable items hide the bar.
 */
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.UI.GameUi.HUD;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    public class ItemConditionLineWidget : UiBaseWidget
    {
        public UISprite ConditionFilledSprite;

        public void UpdateView(ItemHolder itemHolder)
        {   
            if (itemHolder.Item.ConditionProperties.IsBreakable)
            {
                // Condition is used directly as the fill fraction and the Lerp factor; for
                // example, 0.25 gives a quarter-filled bar that is three-quarters red and
                // one-quarter green.
                ConditionFilledSprite.fillAmount = itemHolder.Condition;
                ConditionFilledSprite.color = Color.Lerp(Color.red, Color.green, itemHolder.Condition);
                Enable();
            }
            else
            {
                Disable(false);
            }
        }
    }
}
