// Stand-in for Time of Day (third-party Unity asset): the sky component. It keeps the hour, light
// intensities, cloud and fog values that the game sets and reads; nothing is rendered.
using UnityEngine;

public class TOD_Sky : MonoBehaviour
{
    public TOD_CycleParameters Cycle = new TOD_CycleParameters();
    public TOD_DayParameters Day = new TOD_DayParameters();
    public TOD_NightParameters Night = new TOD_NightParameters();
    public TOD_CloudParameters Clouds = new TOD_CloudParameters();

    public Color FogColor = new Color(0.7f, 0.75f, 0.8f, 1f);

    public bool IsDay
    {
        get { return Cycle.Hour >= 6f && Cycle.Hour < 18f; }
    }

    public bool IsNight
    {
        get { return !IsDay; }
    }
}

public class TOD_CycleParameters
{
    public float Hour = 12f;
}

public class TOD_DayParameters
{
    public float LightIntensity = 1f;
}

public class TOD_NightParameters
{
    public float LightIntensity = 0.1f;
}

public class TOD_CloudParameters
{
    public float Brightness = 1f;
    public float Coverage = 0.1f;
    public float Opacity = 0.2f;
    public float Size = 3f;
}
