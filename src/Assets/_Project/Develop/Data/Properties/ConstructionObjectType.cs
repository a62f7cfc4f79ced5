/*
 * Kinds of building pieces, from foundations and walls to roofs, stairs and ramps. None comes
 * first, so it is the type's default value.
 */
namespace Models.Items
{
    public enum ConstructionObjectType
    {
        None,
        Foundation,
        Wall,
        WallWindow,
        WallDoor,
        Stairs,
        Ceiling,
        FoundationRounded,
        RoofEdge,
        RoofCorner,
        RoofCornerInner,
        RoofFlat,
        StairsFoundation,
        StairsFoundationTriangle,
        WallHalf,
        FoundationFenceRounded,
        ElevatorShaft,
        GarageRamp,
        WallRounded,
        CeilingRounded,
        RoofRounded,
        RoofTriangle
    }
}
