namespace UI.GameUi.Craft
{
    // What the craft button does when it is clicked: start the craft, unlock the item for skill points, or nothing (it shows why).
    public enum CraftButtonState
    {
        Craft,
        Unlock,
        Error
    }
}
