/*
 * Flies this object straight toward a target with a linear tween while emitting smoke, and stops
 * the smoke a delay after arrival.
 */
using System.Collections;
using Controllers.InventoryData;
using Controllers.MainManagers;
using DG.Tweening;
using UnityEngine;
using Utility;

namespace Controllers {
    public class LootRocketController : MonoBehaviour {
        public ParticleEmitter RocketSmokeParticlEmitter;

        public void MoveTo(Vector3 position) {
            RocketSmokeParticlEmitter.emit = true;
            transform.LookAt(position);
            TweenManager.DoMove(transform, position, 4, () => {
                StartCoroutine(StopParcticleEnumerator());
            }, Ease.Linear);
        }

        private IEnumerator StopParcticleEnumerator() {
            // Smoke keeps emitting for 8 seconds after the move completes.
            yield return new WaitForSeconds(8);
            RocketSmokeParticlEmitter.emit = false;
        }
    }
}
