/*
 * Special item kinds, from bows and torches to seeds and paint. None is the default.
 */
namespace Models.Items
{
    public enum SpecialItemType
    {
        None,
        Arrow,
        Bow,
        Torch,
        Workbench,
        FishingRod,
        Seeds,
        GardenBed,
        SparePart,
        Paint
    }
}
