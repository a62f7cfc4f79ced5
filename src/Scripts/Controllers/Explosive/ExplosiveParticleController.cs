/*
 * Controls every particle system under this object as one explosion effect. Init caches the
 * systems and halts any that are already playing. It must run before PlayParticle or StopParticle,
 * which loop over that cached array.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers.Explosive
{
    public class ExplosiveParticleController : MonoBehaviour
    {
        private ParticleSystem[] _particleSystems;

        public void Init()
        {
            _particleSystems = GetComponentsInChildren<ParticleSystem>();
            foreach (var particle in _particleSystems)
            {
                if (particle.isPlaying)
                {
                    // Clearing before stopping removes live particles at once instead of letting
                    // them finish.
                    particle.Clear();
                    particle.Stop();
                }
            }
        }

        public void PlayParticle()
        {
            foreach (var particle in _particleSystems)
            {
                if (particle.isPlaying)
                {
                    particle.Clear();
                    particle.Stop();
                }
                // Restarts from a cleared state so that repeat explosions don't stack.
                particle.Play();
            }
        }

        public void StopParticle()
        {
            foreach (var particle in _particleSystems)
            {
                if(particle.isPlaying)
                {
                    particle.Clear();
                    particle.Stop();
                }
            }
        }
    }
}
