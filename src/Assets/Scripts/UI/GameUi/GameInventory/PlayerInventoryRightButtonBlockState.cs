namespace UI.GameUi.GameInventory
{
    /// <summary>
    /// Which buttons the right block of the player's inventory shows: those of the panel opened beside the inventory.
    /// </summary>
    public enum PlayerInventoryRightButtonBlockState
    {
        Empty,
        EquipmentPanel,
        InventoryPanel,
        InboxPanel
    }
}
