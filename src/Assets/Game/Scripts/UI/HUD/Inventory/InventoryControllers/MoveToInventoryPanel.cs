/*
 * Dialog for moving some or all of a stack from one inventory slot to another. Show captures the
 * source slot's holder and both slots. Update keeps the amount label in step with the scroll bar
 * every frame. OnOkClicked turns the bar position into a count and applies it as a merge, a swap,
 * a move or a split. Initialize must run first, because OnOkClicked reaches the player equipment
 * through the stored GameManager.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.FactoryManager;
using UnityEngine;

namespace Assets.Scripts.UI.InventoryControllers
{
    public class MoveToInventoryPanel : MonoBehaviour
    {
        public UISprite IconSprite;
        public UILabel ItemNameLabel;
        public UILabel ItemDescriptionLabel;
        public UILabel AmountLabel;
        public UIScrollBar ScrollBar;
        public GameObject RootObject;

        private GameManager _gameManager = null;
        private ItemHolder _item = null;

        private InventorySlotController _sourceSlot;
        private InventorySlotController _destSlot;
        private int _startImageHeight = 0;

        public void Initialize(GameManager gameManager)
        {
            _gameManager = gameManager;
        }

        public void Show(InventorySlotController sourceSlot, InventorySlotController destSlot)
        {
            // The holder is captured once here, and both Update and OnOkClicked read its Amount,
            // so the label and the transfer follow later changes to this same holder.
            _item = sourceSlot.ItemHolder;
            _sourceSlot = sourceSlot;
            _destSlot = destSlot;
            
            IconSprite.spriteName = _item.Item.Icon;
            // The sprite's current height is kept, so the new icon is resized to that height
            // rather than to a fixed size.
            _startImageHeight = IconSprite.height;
            GameHelper.SetSpriteSizeByHeight(IconSprite, _startImageHeight, 0);
            ItemNameLabel.text = Localization.Get(_item.Item.LocalizedName);
            ItemDescriptionLabel.text = Localization.Get(_item.Item.LocalizedType);
            RootObject.SetActive(true);
        }

        public void Hide()
        {
            RootObject.SetActive(false);
        }

        private void Update()
        {
            // The bar value, from 0 to 1, is scaled by the stack size and truncated: with a value
            // of 0.5 and an Amount of 7, the label reads "3 / 7".
            if (_item != null)
                AmountLabel.text = ((int) (ScrollBar.value*_item.Amount)).ToString() + " / " + _item.Amount;
        }


        public void OnOkClicked()
        {
            if (_item != null)
            {
                // This uses the same truncation as the label, so the count moved equals the number
                // shown; the whole stack is moved only when the bar sits exactly at 1.
                var transferItemsSize = (int) (ScrollBar.value*_item.Amount);
                // A count of zero moves nothing, but the equipment refresh and Hide further down
                // still run.
                if (transferItemsSize > 0)
                {
                    //переносим всё
                    if (transferItemsSize == _item.Amount)
                    {
                        //Destination slot is NOT empty
                        if (_destSlot.ItemHolder != null)
                        {
                            //дестинейшн слот содержит тот же обьект и он складывается в стопку
                            if (_destSlot.ItemHolder.Item.Names.Contains(_sourceSlot.ItemHolder.Item.Names[0]) &&
                                _sourceSlot.ItemHolder.Item.IsStackable)
                            {
                                // Merge: the destination stack takes the whole amount, then the
                                // source holder is removed from its inventory and its slot is
                                // cleared.
                                _destSlot.ItemHolder.Amount += transferItemsSize;
                                _sourceSlot.Inventory.Remove(_sourceSlot.ItemHolder);
                                _sourceSlot.ItemHolder = null;
                            }
                               
                            //дестинейшн слот содержит другой обьект
                            else
                            {
                                // When the item differs or is not stackable, the two holders trade
                                // slots; neither inventory list is changed here.
                                var tempItem = _destSlot.ItemHolder;
                                _destSlot.ItemHolder = _sourceSlot.ItemHolder;
                                _sourceSlot.ItemHolder = tempItem;
                            }
                        }
                        //Destination slot is empty
                        else
                        {
                            // The same holder object moves into the empty destination slot and is
                            // taken out of the source slot's inventory.
                            _destSlot.ItemHolder = _sourceSlot.ItemHolder;
                            _sourceSlot.Inventory.Remove(_sourceSlot.ItemHolder);
                            _sourceSlot.ItemHolder = null;
                        }
                    }
                    //переносим часть
                    else if (transferItemsSize < _item.Amount)
                    {
                        //destination slot is empty
                        if (_destSlot.ItemHolder == null)
                        {
                            // A partial move into an empty slot creates a new holder from the
                            // source item's first name with the moved count, and the source keeps
                            // the rest; moving 3 of 7 leaves 4.
                            _destSlot.ItemHolder = ItemHolderFactory.GetItem(_sourceSlot.ItemHolder.Item.Names[0], transferItemsSize);
                            _sourceSlot.ItemHolder.Amount -= transferItemsSize;
                        }
                        //дестинейшн слот содержит тот же обьект и он складывается в стопку
                        else if (_destSlot.ItemHolder.Item.Names.Contains(_sourceSlot.ItemHolder.Item.Names[0]) &&
                                 _sourceSlot.ItemHolder.Item.IsStackable)
                        {
                            _destSlot.ItemHolder.Amount += transferItemsSize;
                            _sourceSlot.ItemHolder.Amount -= transferItemsSize;
                        }
                        else if(_destSlot.Inventory.Add(ItemHolderFactory.GetItem(_sourceSlot.ItemHolder.Item.Names[0], transferItemsSize)))
                        {
                            // The source loses the count only when the destination inventory's Add
                            // returns true, so a refused add leaves the source unchanged.
                            _sourceSlot.ItemHolder.Amount -= transferItemsSize;
                        }
                    }
                    // Both slots redraw after any non-zero transfer, including when no branch
                    // changed anything.
                    _destSlot.UpdateView();
                    _sourceSlot.UpdateView();
                }
            }
            //update view
            _gameManager.LevelManager.Player.PlayerEquipmentController.UpdateItem();
            // The dialog closes on every OK click, after the player equipment refresh, even when
            // nothing was moved.
            Hide();
        }

        public void OnCancelClicked()
        {
            Hide();
        }
    }
}
