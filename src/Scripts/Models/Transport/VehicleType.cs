/*
 * Names a vehicle's kind: a car, a boat, or Unknown.
 */
namespace Models.Transport
{
    public enum VehicleType
    {
        Unknown,
        Car,
        Boat
    }
}
