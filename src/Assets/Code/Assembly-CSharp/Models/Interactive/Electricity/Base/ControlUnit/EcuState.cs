/*
 * Control unit states; None is the zero, default value.
 */
namespace Models.Interactive.Electricity.Base.ControlUnit
{
    public enum EcuState
    {
        None,
        NotEnoughFuel,
        NotEnoughPower,
        Working
    }
}
