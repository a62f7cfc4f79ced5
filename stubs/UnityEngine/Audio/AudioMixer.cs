// Stand-in for the Unity engine (UnityEngine.Audio): AudioMixer, a placeholder asset.
namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private AudioMixer()
        {
        }
    }
}
