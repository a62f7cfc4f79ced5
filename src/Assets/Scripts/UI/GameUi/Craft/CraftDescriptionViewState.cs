namespace Assets.Scripts.UI.GameUi.Craft
{
    public enum CraftDescriptionViewState
    {
        NoItemSelected,
        ReadyToCraft,
        CraftInProgress
    }
}
