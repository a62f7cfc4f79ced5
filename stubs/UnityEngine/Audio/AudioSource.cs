// Stand-in for the Unity engine (UnityEngine): AudioSource, AudioClip, AudioListener. Holders of what is set
// (clip, volume, loop, playing state); no sound is made.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class AudioClip : Object
    {
        private AudioClip()
        {
        }
    }

    public class AudioListener : Behaviour
    {
    }
}
