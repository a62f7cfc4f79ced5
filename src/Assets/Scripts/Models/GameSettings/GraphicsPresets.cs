/*
 * Quality levels, lowest first; their numeric values 0 to 3 are also used as quality numbers.
 */
namespace Models.GameSettings
{
    public enum GraphicsPresets
    {
        Low,
        Medium,
        High,
        Ultra
    }
}
