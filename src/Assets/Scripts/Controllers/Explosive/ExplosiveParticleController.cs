/*
 * Picks one of two serialized particle-system arrays by the current graphics preset's
 * high-quality-explosions flag, then starts or halts every system in that set together. Init must
 * run first: PlayParticle and StopParticle loop over the set Init selects, which is null before
 * then.
 */
using UnityEngine;

namespace Controllers.Explosive
{
    public class ExplosiveParticleController : MonoBehaviour 
    {
        [SerializeField]
        private ParticleSystem[] _particleSystemsHigh;
        [SerializeField]
        private ParticleSystem[] _particleSystemsLow;

        /// <summary>
        /// Set chosen by Init; the other array is not touched afterwards, so a changed quality
        /// setting takes effect only on the next Init.
        /// </summary>
        private ParticleSystem[] _currentParticlesSet;

        public void Init()
        {
            if (GameManager.Instance.DataManager.ResourcesManager.SettingsManager.CurrentPreset.GraphicsSettings.UseHighQualityExplosions)
            {
                _currentParticlesSet = _particleSystemsHigh;
            }
            else
            {
                _currentParticlesSet = _particleSystemsLow;
            }

            for (int i = 0; i < _currentParticlesSet.Length; i++)
            {
                ParticleSystem par = _currentParticlesSet[i];
                if(par.isPlaying)
                {
                    par.Clear();
                    par.Stop();
                }
            }
        }

        public void PlayParticle()
        {
            for (int i = 0; i < _currentParticlesSet.Length; i++)
            {
                ParticleSystem par = _currentParticlesSet[i];
                // Clearing and stopping a system that is still running makes Play restart the
                // effect from scratch instead of continuing the old emission.
                if (par.isPlaying)
                {
                    par.Clear();
                    par.Stop();
                }
                par.Play();
            }
        }

        public void StopParticle()
        {
            for (int i = 0; i < _currentParticlesSet.Length; i++)
            {
                ParticleSystem par = _currentParticlesSet[i];
                if (par.isPlaying)
                {
                    par.Clear();
                    par.Stop();
                }
            }
        }
    }
}
