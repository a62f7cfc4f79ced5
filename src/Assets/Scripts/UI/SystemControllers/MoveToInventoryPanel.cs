/*
 * Dialog for moving part or all of a stack from one inventory slot to another. Show captures the
 * source item and both slots. Update shows the amount chosen with the scroll bar. OnOkClicked
 * moves, merges, swaps or splits the items, depending on the amount and the destination's content.
 * It then redraws both slots and hides the panel.
 */
using Assets.Scripts.UI.InventoryControllers;
using UnityEngine;

public class MoveToInventoryPanel : MonoBehaviour
{
    public UISprite IconSprite;
    public UILabel ItemNameLabel;
    public UILabel ItemDescriptionLabel;
    public UILabel AmountLabel;
    public UIScrollBar ScrollBar;
    public GameObject RootObject;

    /// <summary>
    /// Source stack captured in Show. While it is null, Update and OnOkClicked move nothing, though
    /// OnOkClicked still hides the panel.
    /// </summary>
    private ItemHolder _item;
    private InventorySlotController _sourceSlot;
    private InventorySlotController _destSlot;

    public void Show(InventorySlotController sourceSlot, InventorySlotController destSlot)
    {
        _item = sourceSlot.Item;
        _sourceSlot = sourceSlot;
        _destSlot = destSlot;

        IconSprite.spriteName = _item.Item.IconSprite;
        ItemNameLabel.text = Localization.Get(_item.Item.LocalizedName);
        ItemDescriptionLabel.text = Localization.Get(_item.Item.LocalizedType);   

        RootObject.SetActive(true);
    }

    public void Hide()
    {
        RootObject.SetActive(false);
    }

    void Update()
    {
        if (_item == null)
            return;

        // ScrollBar.value runs from 0 to 1, and the product is truncated: with 10 items and a
        // value of 0.35 the label reads "3 / 10".
        AmountLabel.text = ((int)(ScrollBar.value * _item.Amount)) + " / " + _item.Amount;
    }

    public void OnOkClicked()
    {        
        if (_item != null)
        {
            // Uses the same truncation as the label, so the whole stack is taken only when the bar
            // is at 1. Zero moves nothing but still hides the panel.
            int numToTake = (int)(ScrollBar.value*_item.Amount);
            if (numToTake > 0)
            {
                if (numToTake == _item.Amount)
                {
                    if (_destSlot.Item != null)
                    {
                        // A full stack moved onto an occupied slot merges only for the same
                        // stackable item, and the source holder is removed from its inventory.
                        // Otherwise the two slots exchange their holders.
                        if (_destSlot.Item.Item.Name == _sourceSlot.Item.Item.Name &&
                            _sourceSlot.Item.Item.IsStackable)
                        {
                            _destSlot.Item.ChangeAmount(numToTake);
                            _sourceSlot.Inventory.Remove(_sourceSlot.Item);
                            _sourceSlot.Item = null;
                        }
                        else
                        {
                            ItemHolder item = _destSlot.Item;
                            _destSlot.Item = _sourceSlot.Item;
                            _sourceSlot.Item = item;
                        }
                    }
                    else
                    {
                        // A full stack moved onto an empty slot: the holder moves over and is
                        // removed from the source inventory.
                        _destSlot.Item = _sourceSlot.Item;
                        _sourceSlot.Inventory.Remove(_sourceSlot.Item);
                        _sourceSlot.Item = null;
                    }
                }
                else if(numToTake < _item.Amount)
                {
                    if (_destSlot.Item == null)
                    {
                        // A partial move to an empty slot creates a new holder of numToTake items
                        // through the factory. The source is lowered by the same amount, so moving
                        // 3 of 10 leaves 7.
                        _destSlot.Item = Assets.Scripts.Models.FactoryManager.ItemHolderFactory.GetItem(_sourceSlot.Item.Item.Name, numToTake);
                        _sourceSlot.Item.ChangeAmount(-numToTake);
                    }
                    else if (_destSlot.Item.Item.Name == _sourceSlot.Item.Item.Name &&
                             _sourceSlot.Item.Item.IsStackable)
                    {
                        _destSlot.Item.ChangeAmount(numToTake);
                        _sourceSlot.Item.ChangeAmount(-numToTake);
                    }
                    else
                    {
                        // The destination holds a different or unstackable item, so the split part
                        // goes through the destination inventory's Add. The source is reduced only
                        // when Add returns true.
                        if (_destSlot.Inventory.Add(Assets.Scripts.Models.FactoryManager.ItemHolderFactory.GetItem(_sourceSlot.Item.Item.Name, numToTake)))
                        {                            
                            _sourceSlot.Item.ChangeAmount(- numToTake);
                        }
                    }
                }

                // Both slots redraw after any move.
                _destSlot.UpdateView();
                _sourceSlot.UpdateView();
            }
        }        

        Hide();
    }

    public void OnCancelClicked()
    {
        Hide();
    }
}
