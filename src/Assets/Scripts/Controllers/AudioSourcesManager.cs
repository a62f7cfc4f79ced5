/*
 * Holds the audio mixer and lists of sound sources grouped by category, all set in the Inspector;
 * there is no logic of its own.
 */
using System.Collections.Generic;
using Controllers.AudioControllers;
using UnityEngine;
using UnityEngine.Audio;

namespace Controllers
{
    public class AudioSourcesManager : MonoBehaviour
    {
        public AudioMixer Mixer;

        public List<SoundSourceController>
            AtmosphereSources,
            GameFxSources,
            MusicSources,
            AtmosphereFxSources,
            UiSoundSources;
    }
}
