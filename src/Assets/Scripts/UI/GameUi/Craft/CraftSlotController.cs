/*
 * Handles one clickable cell in the craft grid, bound to a single CraftableItem. Init sets its
 * icon and routes clicks to OnSlotClickedAction, which the panel subscribes to. The panel also
 * drives the cell's visibility by category, the swap between plain and selected backgrounds, and
 * the locked or unlocked colouring from the player's level. Init must run before the category and
 * level methods, which read _craftableItem.
 */
using System;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Models.Items;
using Models.StaticData;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.Craft
{
    public class CraftSlotController : MonoBehaviour
    {
        
        [SerializeField] private UISprite _backgroundSprite;
        [SerializeField] private UISprite _backgroundSpriteSelected;
        [SerializeField] private UISprite _iconSprite;
        [SerializeField] private GameObject _accentIcon;

        /// <summary>
        /// Null until Init.
        /// </summary>
        private CraftableItem _craftableItem = null;

        /// <summary>
        /// Decides which of the two background sprites is enabled.
        /// </summary>
        private bool _isSelected;

        public Action<CraftSlotController> OnSlotClickedAction;

        public void Init( CraftableItem item )
        {
            _craftableItem = item;
            
            // The icon height is captured before the sprite changes, so the new icon keeps the
            // same square size.
            int size = _iconSprite.height;
            GameHelper.SetSprite(_iconSprite, _craftableItem.Item.BaseProperties.Icon);
			GameHelper.SetSpriteSizeByHeight(_iconSprite, size, size);
            UIEventListener.Get( gameObject ).onClick += Clicked;
        }

        public CraftableItem GetCraftableItem()
        {
            return _craftableItem;
        }

     
        public void SetActiveByCategoryAndLevel(string activeCategory, int playerLevel)
        {


            // Plain string equality: the slot is shown only when its item's category equals the
            // active one exactly.
            if ( _craftableItem.GetItemCraftCategory() == activeCategory )
            {
                gameObject.SetActive(true);
                UpdateIconAndBackground(playerLevel);
            }
            else
            {
                // Hidden slots are not recoloured here; the panel's UpdateItemsView still
                // refreshes them.
                gameObject.SetActive(false);
            }

        }

        public void UpdateView( int playerLevel )
        {
            UpdateIconAndBackground( playerLevel );
        }

        public void Clicked(GameObject go)
        {
            // With no subscriber the click is ignored.
            if ( OnSlotClickedAction != null )
            {
                OnSlotClickedAction( this );
            }
        }

        public void Selected(bool isSelected)
        {
            _isSelected = isSelected;
            UpdateSelection();
        }


        private void UpdateSelection()
        {
            if ( _isSelected )
            {
                _backgroundSprite.enabled = false;
                _backgroundSpriteSelected.enabled = true;
            }
            else
            {
                _backgroundSprite.enabled = true;
                _backgroundSpriteSelected.enabled = false;
            }
        }


        private void UpdateIconAndBackground(int playerLevel)
        {
            // Example: LevelToUnlock 5 at level 5 gets unlocked colours, with the accent icon
            // shown only while the item is not yet Unlocked; at level 4 it gets locked colours
            // with no accent.
            if ( _craftableItem.LevelToUnlock <= playerLevel )
            {
                _accentIcon.SetActive( !_craftableItem.Unlocked );
                _backgroundSprite.color = GameColorSchemesData.GetColor( "craft_item_background_unlocked" );

                this._iconSprite.color = UnityEngine.Color.white;
            }
            else
            {
                _accentIcon.SetActive( false );
                _backgroundSprite.color = GameColorSchemesData.GetColor( "craft_item_background_locked" );
                this._iconSprite.color = GameColorSchemesData.GetColor( "craft_item_icon_disabled" );
            }
        }
    }
}
