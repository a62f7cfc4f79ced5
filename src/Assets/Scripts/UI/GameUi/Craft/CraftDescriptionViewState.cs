/*
 * Enumerates the craft description view states; NoItemSelected, valued zero, is the default.
 */
namespace UI.GameUi.Craft
{
    public enum CraftDescriptionViewState
    {
        NoItemSelected,
        ReadyToCraft,
        CraftInProgress
    }
}
