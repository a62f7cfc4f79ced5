namespace Utility
{
    using UnityEngine;

    /// <summary>
    /// Short vibrations of the device as a feedback of the interface (long tap, notification).
    /// </summary>
    public static class VibratorWrapper
    {
        public static void Vibrate(float seconds)
        {
            // the engine vibrates for its own fixed time
            Handheld.Vibrate();
        }
    }
}
