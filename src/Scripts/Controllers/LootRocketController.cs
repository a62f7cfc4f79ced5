/*
 * Turns the object to face a target and tweens it there with its smoke emitter running. When the
 * tween completes, a coroutine waits eight seconds and then turns emission off.
 */
using System.Collections;
using Assets.Scripts.Utility;
using UnityEngine;

namespace Assets.Scripts.Controllers
{
    public class LootRocketController : MonoBehaviour
    {
        public ParticleEmitter RocketSmokeParticlEmitter;

        public void MoveTo(Vector3 position)
        {
            RocketSmokeParticlEmitter.emit = true;
            transform.LookAt(position);
            TweenManager.DoMove(transform, position, 4, delegate()
            {
                StartCoroutine(StopParcticleEnumerator());
            });
        }

        private IEnumerator StopParcticleEnumerator()
        {
            yield return new WaitForSeconds(8);
            RocketSmokeParticlEmitter.emit = false;
        }
    }
}
