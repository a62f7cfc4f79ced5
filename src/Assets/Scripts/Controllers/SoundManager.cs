using UnityEngine;

namespace Controllers
{
    /// <summary>
    /// Plays the game's music and sounds by name; the clips' paths come from the "sounds" part of the Paths reference.
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        public static SoundManager Instance { get; private set; }

        private AudioSource _musicSource;

        public void Initialize()
        {
            Instance = this;
            _musicSource = gameObject.AddComponent<AudioSource>();
            _musicSource.loop = true;
        }

        public void PlayMusic(string musicName)
        {
            if (!AssetResourcesManager.Sounds.ContainsKey(musicName))
            {
                Debug.LogError("Sound " + musicName + " not exist in paths");
                return;
            }

            _musicSource.clip = Resources.Load<AudioClip>(AssetResourcesManager.Sounds[musicName]);
            _musicSource.Play();
        }
    }
}
