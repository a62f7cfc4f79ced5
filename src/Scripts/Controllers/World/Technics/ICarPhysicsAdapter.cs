namespace Controllers.World.Technics
{
    /// <summary>
    /// Bridge between the car controllers and the vehicle physics that moves the car
    /// </summary>
    public interface ICarPhysicsAdapter
    {
        float GetCurrentSpeedInKph();

        float GetCurrentEngineRpm();

        void SetSteerInput(float steerInput);

        void SetThrottleInput(float throttleInput);

        void SetBrakeInput(float brakeInput);
    }
}
