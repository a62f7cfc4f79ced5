/*
 * Kinds of resource sources in the world. There is no None entry, so Tree, the first, is the
 * type's default value.
 */
namespace Models
{
    public enum ResourceProducerType
    {
        Tree,
        WoodLogs,
        Stone,
        SandStone,
        MetalOreStone,
        SulfurOreStone,
        ClayStone,
        StoneWithMetalOre,
        MultiOre,
        RedWoodLogs,
        BlackEarth,
        CoalStone,
        GlobalStone,
        GlobalWoodLog,
        GlobalBlackEarth
    }
}
