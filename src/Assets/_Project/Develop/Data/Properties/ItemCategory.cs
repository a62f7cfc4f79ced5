/*
 * Broad item categories, with None first as the default value.
 */
namespace Models.Items
{
    public enum ItemCategory
    {
        None,
        Equipable,
        Usable,
        Construction,
        GroundPlaced
    }
}
