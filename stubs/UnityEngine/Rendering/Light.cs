// Stand-in for the Unity engine (UnityEngine): Light and LensFlare, holders of what is set; nothing is lit.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public class LensFlare : Behaviour
    {
    }
}
