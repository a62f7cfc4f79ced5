/*
 * Kinds of spare part: None is the default and CarWheel the only other.
 */
namespace Models.Items
{
    public enum SparePartItemType
    {
        None,
        CarWheel
    }
}
