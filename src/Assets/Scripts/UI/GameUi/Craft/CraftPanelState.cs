namespace UI.GameUi.Craft
{
    // What the craft panel shows: the settings of the next craft, or the craft that runs now.
    public enum CraftPanelState
    {
        CraftingSetup,
        CraftInProgress
    }
}
