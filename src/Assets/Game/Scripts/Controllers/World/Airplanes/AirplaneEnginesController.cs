/*
 * Drives an airplane's engine sound, whose volume stands for engine power. StartEngines begins the
 * looping audio, and SetRpmByPower then fades the volume to a 0..1 target over the given seconds,
 * stopping any fade still running and going on from the power reached so far.
 */
using System.Collections;
using UnityEngine;

namespace Controllers.World.Airplanes
{
    /// <summary>
    /// The engines of an airplane: once started, their rpm goes to the asked share of full power over the given time.
    /// </summary>
    public class AirplaneEnginesController : MonoBehaviour
    {
        public AudioSource EnginesAudio;
        private bool _enginesStarted;
        private float _currentPower;
        private Coroutine _rpmCoroutine;

        public void StartEngines()
        {
            _enginesStarted = true;
            EnginesAudio.loop = true;
            EnginesAudio.Play();
        }

        public void SetRpmByPower(float power, float changeTime)
        {
            // Calls made before StartEngines are ignored.
            if (!_enginesStarted)
            {
                return;
            }

            if (_rpmCoroutine != null)
            {
                StopCoroutine(_rpmCoroutine);
            }

            _rpmCoroutine = StartCoroutine(ChangePower(Mathf.Clamp01(power), changeTime));
        }

        private IEnumerator ChangePower(float targetPower, float changeTime)
        {
            var startPower = _currentPower;
            var time = 0f;
            while (time < changeTime)
            {
                time += Time.deltaTime;
                // Lerp clamps its fraction, so the last frame, where time passes changeTime, still
                // lands exactly on the target.
                _currentPower = Mathf.Lerp(startPower, targetPower, time / changeTime);
                EnginesAudio.volume = _currentPower;

                yield return null;
            }

            _currentPower = targetPower;
        }
    }
}
