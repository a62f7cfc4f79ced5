/*
 * Plays one clip on the attached AudioSource, with an optional fade-in, and later fades it or sets
 * its volume. IsBusy and SoundName mark the source as taken from PlaySound until Update sees that
 * playback has ended, so callers can pick a free source. Only one fade runs at a time, because
 * starting a fade or setting the volume first stops the running coroutine.
 */
using System.Collections;
using UnityEngine;

namespace Controllers.AudioControllers
{
    public class SoundSourceController : MonoBehaviour
    {
        /// <summary>
        /// Stays true from PlaySound until the clip stops playing.
        /// </summary>
        public bool IsBusy;
        public string SoundName;

        private AudioSource _audioSource;
        private Coroutine _fadeCoroutine;

        private void Awake()
        {
            _audioSource = GetComponent<AudioSource>();
            IsBusy = false;
        }

        public void PlaySound(AudioClip audioClip, string soundName,  float volume = 1.0f, bool looped = false, float fadeIn = 0f)
        {
            IsBusy = true;
            SoundName = soundName;
            _audioSource.clip = audioClip;
            _audioSource.loop = looped;
            // With a fade-in, the volume starts at 0 and the coroutine raises it to the requested
            // volume while the clip plays.
            if (fadeIn > 0)
            {
                _audioSource.volume = 0;
                if (_audioSource == null || !_audioSource.isActiveAndEnabled || gameObject == null)
                {
                    return;
                }
                _fadeCoroutine = StartCoroutine(FadeSound(fadeIn, 0, volume, false));
            }
            else
            {
                _audioSource.volume = volume;
            }

            _audioSource.Play();
        }

        public void SetSoundVolume(float endVolume)
        {
            if (_fadeCoroutine != null)
            {
                StopCoroutine(_fadeCoroutine);
            }

            if (_audioSource == null || !_audioSource.isActiveAndEnabled || gameObject == null)
            {
                return;
            }
            _audioSource.volume = endVolume;

        }
        
        public void FadeSound(float fadeTime, float endVolume, bool stopSound = false)
        {
            if (_fadeCoroutine != null)
            {
                StopCoroutine(_fadeCoroutine);
            }

            if (_audioSource == null || !_audioSource.isActiveAndEnabled || gameObject == null)
            {
                return;
            }
            // The fade starts from the current volume, so a fade begun part way through another
            // one carries on from where the old one stopped.
            _fadeCoroutine = StartCoroutine(FadeSound(fadeTime, _audioSource.volume, endVolume, stopSound));
        }

        private IEnumerator FadeSound(float fadeTime, float startVolume, float endVolume, bool stopSound = false)
        {
            var currentTime = 0f;
            
            
            while (currentTime < fadeTime)
            {
                currentTime += Time.deltaTime;
                // Clamping makes the last step reach endVolume exactly. With fadeTime 1, a start
                // of 0, an end of 1 and frames of 0.4 s, the volume goes 0.4, 0.8, then 1.
                if (currentTime > fadeTime)
                {
                    currentTime = fadeTime;
                }
                yield return new WaitForEndOfFrame();
                _audioSource.volume = Mathf.Lerp(startVolume, endVolume, currentTime / fadeTime);
            }

            // stopSound lets a fade-out end playback, and Update then marks the source free.
            if (stopSound)
            {
                _audioSource.Stop();
            }
        }

        // Update is called once per frame
        private void Update()
        {
            // A looped clip keeps the source busy until it is stopped.
            if (IsBusy && !_audioSource.isPlaying)
            {
                SoundName = string.Empty;
                IsBusy = false;
            }
        }

        private void OnDestroy()
        {
            StopAllCoroutines();
        }
    }
}
