/*
 * Shows a resource as a title and an icon: ShowResource looks the resource up by name in the item
 * pool and sets the icon sprite from its base properties.
 */
using Models;
using Models.Items;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.Recipes
{
    public class BaseBuildingRecipeItem : MonoBehaviour
    {
        public UISprite Icon;
        public UILabel Title;

        public void ShowResource(string resName, string title)
        {
            ItemBase resource = FactoryManager.ItemBasePool.GetItem(resName);
            Title.text = title;
            GameHelper.SetSprite(Icon, resource.BaseProperties.Icon);
        }
    }
}
