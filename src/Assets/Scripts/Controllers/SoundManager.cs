/*
 * Keeps one looping AudioSource for music and adds more AudioSources to its own object on demand,
 * one per effect name and one per atmosphere name, so a name reuses its source. Clips are loaded
 * from Resources on every play, after the name is checked in AssetResourcesManager.Sounds. Effect
 * and atmosphere volumes are multiplied by the common effect volume when they are set, while the
 * music takes the common music volume directly. Initialize has to run first, since it sets
 * Instance and creates the music source.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Controllers
{
    /// <summary>
    /// Plays the game's music, sound effects and atmosphere sounds by name; the clips' paths come from the
    /// "sounds" part of the Paths reference (AssetResourcesManager.Sounds).
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        /// <summary>
        /// Set by Initialize and null before it.
        /// </summary>
        public static SoundManager Instance { get; private set; }

        private AudioSource _musicSource;
        /// <summary>
        /// Name of the last music started, checked by the fading StopMusic so that it fades only
        /// that music.
        /// </summary>
        private string _currentMusicName;
        private readonly Dictionary<string, AudioSource> _gameFxSources = new Dictionary<string, AudioSource>();
        private readonly Dictionary<string, AudioSource> _atmosphereSources = new Dictionary<string, AudioSource>();
        /// <summary>
        /// Both start at 1; a change to the effect volume reaches only later plays, not sources
        /// already playing.
        /// </summary>
        private float _commonMusicVolume = 1f;
        private float _commonFxVolume = 1f;

        public void Initialize()
        {
            Instance = this;
            _musicSource = gameObject.AddComponent<AudioSource>();
            _musicSource.loop = true;
            // the player's saved sound settings (mute music, mute sounds) apply from the start
            GameManager.Instance.DataManager.ResourcesManager.SettingsManager.ApplySettingsInGameLevel();
        }

        public void ManualUpdate(float deltaTime)
        {
        }

        private AudioClip LoadClip(string soundName)
        {
            // A null, empty or unknown name logs an error and returns null, and each caller then
            // skips playing.
            if (string.IsNullOrEmpty(soundName) || !AssetResourcesManager.Sounds.ContainsKey(soundName))
            {
                Debug.LogError("Sound " + soundName + " not exist in paths");
                return null;
            }

            return Resources.Load<AudioClip>(AssetResourcesManager.Sounds[soundName]);
        }

        private AudioSource GetSource(Dictionary<string, AudioSource> sources, string soundName)
        {
            AudioSource source;
            // A source destroyed since, which compares equal to null in Unity, is replaced by a
            // new one under the same name.
            if (!sources.TryGetValue(soundName, out source) || source == null)
            {
                source = gameObject.AddComponent<AudioSource>();
                sources[soundName] = source;
            }

            return source;
        }

        private void Play(AudioSource source, AudioClip clip, float volume, bool loop)
        {
            source.clip = clip;
            source.volume = volume;
            source.loop = loop;
            // Playing restarts the clip from its start on that source and cuts off whatever the
            // source was playing.
            source.Play();
        }

        public void PlayMusic(string musicName)
        {
            var clip = LoadClip(musicName);
            if (clip != null)
            {
                Play(_musicSource, clip, _commonMusicVolume, true);
                // Set only on success, so an unknown name keeps both the previous name and the
                // current music.
                _currentMusicName = musicName;
            }
        }

        public void StopMusic()
        {
            _musicSource.Stop();
        }

        /// <summary>
        /// Fades out and stops the music if the named music is the one playing.
        /// </summary>
        public void StopMusic(string musicName, float fadeTime)
        {
            if (_currentMusicName == musicName && _musicSource.isPlaying)
            {
                StartCoroutine(FadeOutAndStop(_musicSource, fadeTime));
            }
        }

        private IEnumerator FadeOutAndStop(AudioSource source, float fadeTime)
        {
            // The clip is kept so that, if other music is started during the fade, the loop ends
            // without touching the new music.
            var clip = source.clip;
            var startVolume = source.volume;
            var time = 0f;
            while (time < fadeTime)
            {
                time += Time.deltaTime;
                // With a start volume of 0.8 and fadeTime 2, the volume is 0.6 after 0.5 s and 0
                // at 2 s; with fadeTime 0 the loop is skipped and the music stops at once.
                source.volume = Mathf.Lerp(startVolume, 0f, time / fadeTime);
                yield return null;
                if (source.clip != clip)
                {
                    yield break;
                }
            }

            source.Stop();
            // The source gets back the volume it had before the fade.
            source.volume = startVolume;
        }

        public void SetCommonMusicVolume(float volume)
        {
            _commonMusicVolume = volume;
            // Also applied at once to the music that is playing.
            _musicSource.volume = volume;
        }

        public void SetCommonFxVolume(float volume)
        {
            _commonFxVolume = volume;
        }

        /// <summary>
        /// Plays an effect unless the same effect is still playing.
        /// </summary>
        public void PlayGameFx(string soundName, float delay = 0f, float volume = 1f, bool loop = false)
        {
            AudioSource source;
            // A null name is looked up as the empty string, because Dictionary throws on a null
            // key.
            if (_gameFxSources.TryGetValue(soundName ?? string.Empty, out source) && source != null && source.isPlaying)
            {
                return;
            }

            PlayGameFxForced(soundName, delay, volume, loop);
        }

        /// <summary>
        /// Plays an effect from its start, even if it is playing.
        /// </summary>
        public void PlayGameFxForced(string soundName, float delay = 0f, float volume = 1f, bool loop = false)
        {
            var clip = LoadClip(soundName);
            if (clip != null)
            {
                // The effect's own volume is scaled by the common one, so 0.5 with a common volume
                // of 0.8 plays at 0.4.
                Play(GetSource(_gameFxSources, soundName), clip, volume * _commonFxVolume, loop);
            }
        }

        public void StopGameFx(string soundName, float fadeTime = 0f)
        {
            AudioSource source;
            if (soundName != null && _gameFxSources.TryGetValue(soundName, out source) && source != null)
            {
                source.Stop();
            }
        }

        public void PlayAtmoshere(string soundName, float delay, float volume, bool loop)
        {
            var clip = LoadClip(soundName);
            if (clip != null)
            {
                Play(GetSource(_atmosphereSources, soundName), clip, volume * _commonFxVolume, loop);
            }
        }

        public void PlayAtmosphereFx(string soundName)
        {
            PlayAtmoshere(soundName, 0f, 1f, false);
        }

        public void SetAtmosphereVolume(string soundName, float volume)
        {
            AudioSource source;
            if (_atmosphereSources.TryGetValue(soundName, out source) && source != null)
            {
                // The new volume is scaled by the common effect volume in the same way as on play.
                source.volume = volume * _commonFxVolume;
            }
        }

        public void StopAtmosphere(string soundName, float fadeTime)
        {
            AudioSource source;
            if (_atmosphereSources.TryGetValue(soundName, out source) && source != null)
            {
                source.Stop();
            }
        }

        /// <summary>
        /// Plays a sound on the audio source of a world object (an animal, a turret ...).
        /// </summary>
        public void PlayWorldObjectSound(string soundName, AudioSource source, bool loop = false)
        {
            var clip = LoadClip(soundName);
            if (clip != null && source != null)
            {
                // World sounds play on the caller's source at the common effect volume alone, and
                // that source is not kept in either dictionary.
                Play(source, clip, _commonFxVolume, loop);
            }
        }

        public void PlaySound(string soundName, AudioSource source)
        {
            // Always plays once, without looping.
            PlayWorldObjectSound(soundName, source);
        }
    }
}
