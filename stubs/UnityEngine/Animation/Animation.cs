// Stand-in for the Unity engine (UnityEngine): the legacy Animation component and AnimationCurve.
// Animation keeps which clip was asked to play; a curve without keys evaluates to 0, as in the engine.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        private string _playing;

        public bool Play()
        {
            _playing = string.Empty;
            return true;
        }

        public bool Play(string animation)
        {
            _playing = animation;
            return true;
        }

        public void Stop()
        {
            _playing = null;
        }
    }

    public class AnimationCurve
    {
        public float Evaluate(float time)
        {
            return 0f;
        }
    }
}
