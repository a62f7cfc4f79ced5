/*
 * The kinds of tooltip a UIbaseTooltip shows, set through its SetDataContext.
 */
namespace UI.UiHelpScripts.Tooltips
{
    public enum UiTooltipType
    {
        Inventory,
        ItemHolderSimple,
        ItemHolderSlot
    }
}
