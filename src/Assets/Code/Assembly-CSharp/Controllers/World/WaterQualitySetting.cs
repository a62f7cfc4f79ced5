/*
 * Two water quality choices; Basic is the zero value and default.
 */
namespace Controllers.World
{
    public enum WaterQualitySetting
    {
        Basic,
        WaterPlus
    }
}
