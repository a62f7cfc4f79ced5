// Stand-in for the Unity engine (UnityEngine): Texture and Texture2D, blank placeholders (no pixels).
namespace UnityEngine
{
    public class Texture : Object
    {
        internal Texture()
        {
        }
    }

    public class Texture2D : Texture
    {
        internal Texture2D()
        {
        }
    }
}
