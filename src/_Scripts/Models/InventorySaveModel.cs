/*
 * Holds inventory state as three pairs of string-keyed dictionaries, one pair each for main, quick
 * and equip slots. In each pair, the first maps a key to a string and the second maps a key to an
 * amount.
 */
using System.Collections.Generic;

/// <summary>
/// Сохранение инвентаря: для model
/// </summary>
public class InventorySaveModel
{
    public Dictionary<string, string> ItemsInSlots = new Dictionary<string, string>();
    public Dictionary<string, int> ItemsAmountInSlots = new Dictionary<string, int>();
    public Dictionary<string, string> ItemsInQuickSlots = new Dictionary<string, string>();
    public Dictionary<string, int> ItemsAmountInQuickSlots = new Dictionary<string, int>();
    public Dictionary<string, string> ItemsInEquipSlots = new Dictionary<string, string>();
    public Dictionary<string, int> ItemsAmountInEquipSlots = new Dictionary<string, int>();
}
