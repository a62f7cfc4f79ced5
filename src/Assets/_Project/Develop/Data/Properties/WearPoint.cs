/*
 * Body slots for worn items. None, the default, names no slot.
 */
namespace Models.Items
{
    public enum WearPoint
    {
        None,
        Head,
        Body,
        Legs,
        Feet
    }
}
