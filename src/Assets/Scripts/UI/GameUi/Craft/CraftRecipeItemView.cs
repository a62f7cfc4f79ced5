/*
 * Shows one ingredient cell in the recipe list. The cell shows the ingredient icon and an
 * owned/required label, coloured by whether the inventory covers the requirement. A long tap opens
 * an item tooltip built from an ItemHolder created for that ingredient. Disable greys the cell and
 * hides the icon and label, and SetItem restores them.
 */
using Controllers;
using Controllers.World.Base;
using static Models.FactoryManager;
using Models.Items;
using Models.StaticData;
using UI.UiHelpScripts;
using UI.UiHelpScripts.LongTap;
using UI.UiHelpScripts.Tooltips;
using UnityEngine;
using Utility;

namespace UI.GameUi.Craft
{
    public class CraftRecipeItemView : MonoBehaviour, ICanUiLongTap
    {
        [SerializeField] private UIWidget _root;
        [SerializeField] private UISprite _background;
        [SerializeField] private UISprite _itemIcon;
        [SerializeField] private UILabel _amountLabel;

        private UIbaseTooltip _showedTooltip;
        /// <summary>
        /// Hex colours inserted into NGUI colour tags in the amount label.
        /// </summary>
        private string _canCraftColor = "00cc33";
        private string _cannotCraftColor = "cc1919";

        /// <summary>
        /// Stays ItemHolderNull until the first SetItem, so a long tap before that shows nothing.
        /// </summary>
        private ItemHolder _currentHolder = ItemHolder.ItemHolderNull;

        public void SetItem( ItemBase item, int amount, int amountInInventory )
        {
            // это нужно, когда в рецепте становится меньше ресурсов - больше использовать не нужно - выключаем
            _background.color = GameColorSchemesData.GetColor( "craft_recipe_item_background" );
            _itemIcon.enabled = true;
            _amountLabel.enabled = true;
            // The icon height is captured before the sprite changes, so the new sprite is sized to
            // the same square.
            var size = _itemIcon.height;
            GameHelper.SetSprite( _itemIcon, item.BaseProperties.Icon );
            GameHelper.SetSpriteSizeByHeight( _itemIcon, size, size );
            // Example: amount 5 with 3 in inventory gives "[cc1919]3[-]/5"; equal amounts count as
            // enough and use the green colour.
            _amountLabel.text = string.Format( "[{0}]{1}[-]/{2}", amount > amountInInventory ? _cannotCraftColor : _canCraftColor, amountInInventory, amount);

            //---- for  tooltips
            _currentHolder = ItemHolderFactory.CreateItemHolder( item, amount, 1f );
        }

        public void Disable()
        {
            _background.color = GameColorSchemesData.GetColor( "craft_recipe_item_background_disabled" );
            this._itemIcon.enabled = false;
            this._amountLabel.enabled = false;
        }

        #region ICanUiLongTap impl
        public void OnLongTapStart( float longTapDuration )
        {
            
        }

        public void OnLongTapCanceled()
        {
            // Closes only the tooltip from the most recent long tap; the reference is kept after
            // closing.
            if ( _showedTooltip != null )
            {
                _showedTooltip.Disable( true );
            }
        }

        public void OnLongTap( GameObject go )
        {
            if ( _currentHolder != ItemHolder.ItemHolderNull )
            {
                 VibratorWrapper.Vibrate( 0.05f );

                // The tooltip receives the holder and the cell root's world position under the
                // keys it reads.
                _showedTooltip = GameManager.Instance.DisplayManager.ShowTooltip( UiTooltipType.ItemHolderSimple, new System.Collections.Generic.Dictionary<string, object>()
                                      {
                                          { "TooltipModel", _currentHolder },
                                          { "parentLocalCorners", _root.cachedTransform.position }
                                      } );
            }
        }
        #endregion
    }
}
