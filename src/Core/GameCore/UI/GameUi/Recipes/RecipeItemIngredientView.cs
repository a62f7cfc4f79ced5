/*
 * Shows one recipe ingredient as its icon, kept at the slot's original height, and its amount as
 * text. RecipeItemController calls SetItem once per ingredient.
 */
using Models.Items;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.Recipes
{
    public class RecipeItemIngredientView : MonoBehaviour
    {
        [SerializeField] private UISprite _itemIcon;
        [SerializeField] private UILabel _itemAmount;

        public void SetItem(ItemBase item, int amount)
        {
            var size = _itemIcon.height;
            GameHelper.SetSprite(_itemIcon, item.BaseProperties.Icon);
            GameHelper.SetSpriteSizeByHeight(_itemIcon, size, size);
            _itemAmount.text = amount.ToString();
        }
    }
}
