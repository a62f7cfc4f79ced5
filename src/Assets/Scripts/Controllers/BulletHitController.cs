/*
 * Shows bullet-hit markers from a fixed pool. Each hit takes the first inactive marker, moves it
 * to the hit point and shows it for half a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Controllers
{
    public class BulletHitController : MonoBehaviour
    {
        public List<GameObject> BulletHits;
        
        public void ShowBulletHit(Vector3 pos)
        {
            foreach (var bulletHit in BulletHits)
            {
                // When every marker is active, the hit is not shown, so the pool size caps how
                // many markers are visible at once.
                if (bulletHit.activeSelf == false)
                {
                    bulletHit.transform.position = pos;
                    StartCoroutine(ShowHitCoroutine(bulletHit));
                    return;
                }
            }
        }

        private IEnumerator ShowHitCoroutine(GameObject go)
        {
            go.SetActive(true);
            yield return new WaitForSeconds(0.5f);
            go.SetActive(false);
        }

        private void OnDestroy()
        {
            // Stops the pending hide timers of markers that are still shown.
            StopAllCoroutines();
        }

    }
}
