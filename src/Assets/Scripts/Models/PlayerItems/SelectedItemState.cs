/*
 * Enumerates the selected-item states; None, valued zero, is the default.
 */
namespace Models.PlayerItems
{
    public enum SelectedItemState
    {
        None,
        Tool,
        Rifle,
        Pistol,
        Bow,
        FishingRod,
        Construction,
        Farming,
        GroundPlaced
    }
}
