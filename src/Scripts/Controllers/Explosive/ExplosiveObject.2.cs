/*
 * Explode finds every collider within the item's radius, pushes any with a Rigidbody, and starts
 * two damage coroutines: one for colliders without a Rigidbody with no delay, and one for those
 * with a Rigidbody after one second. Both coroutines share one hit set, so each IHitable is
 * damaged at most once, even when several colliders or HitableReference components lead to it.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Items;
using UnityEngine;

namespace Assets.Scripts.Controllers.Explosive
{
    public class ExplosiveObject : MonoBehaviour
    {
        private ItemPropertiesExplosive _explosiveProperties;

        public void Explode(ItemBase explosiveItem)
        {
            // The coroutines read the radius from this field.
            _explosiveProperties = explosiveItem.Weapon.ExplosiveProperties;
            Vector3 explosionPos = transform.position;
            Collider[] cols = Physics.OverlapSphere(explosionPos, _explosiveProperties.MaxRadius);

            List<Collider> nonRigidbodiesCols = new List<Collider>();
            List<Collider> rigidbodiesCols = new List<Collider>();
            foreach (Collider col in cols)
            {
                Rigidbody rb = col.GetComponent<Rigidbody>();
                if (rb != null)
                {
                    // An upwards modifier of 1 lifts the force point below the pushed bodies.
                    rb.AddExplosionForce(explosiveItem.Weapon.ExplosiveProperties.MaxExplosiveForce, explosionPos, _explosiveProperties.MaxRadius, 1f);
                    rigidbodiesCols.Add(col);
                }
                else {
                    nonRigidbodiesCols.Add(col);
                }
            }

            HashSet<IHitable> hitTargets = new HashSet<IHitable>();
            StartCoroutine(MakeDamageCoroutine(explosiveItem, nonRigidbodiesCols, 0.0f, hitTargets));
            // The rigidbody pass runs later, so a target already damaged in the first pass is
            // skipped there.
            StartCoroutine(MakeDamageCoroutine(explosiveItem, rigidbodiesCols, 1.0f, hitTargets));
        }

        private IEnumerator MakeDamageCoroutine(ItemBase explosiveItem, List<Collider> colliders, float delay, HashSet<IHitable> hitTargets)
        {
            float maxRadiusSqr = _explosiveProperties.MaxRadius * _explosiveProperties.MaxRadius;
            // This runs before the wait, so damage is measured from where the object stood when
            // Explode was called.
            Vector3 explosionPos = transform.position;

            yield return new WaitForSeconds(delay);

            foreach (Collider col in colliders)
            {
                // A collider destroyed during the delay compares equal to null under Unity's
                // overloaded equality.
                if (col == null)
                {
                    continue;
                }
                IHitable hitable = col.GetComponent<IHitable>();
                if (hitable == null)
                {
                    var hitableReference = col.GetComponent<HitableReference>();
                    if(hitableReference != null)
                    {
                        hitable = hitableReference.HitableObject.GetComponent<IHitable>();
                    }
                }
                if (hitable != null && hitTargets.Add(hitable))
                {
                    var distancesqr = (col.transform.position - explosionPos).sqrMagnitude;
                    // The ratio is squared distance over squared radius. Below 0.2 the damage
                    // factor is 1; otherwise it is 1/(5·ratio). For example, with radius 10 and
                    // distance 5 the ratio is 0.25 and the factor 0.8, and at the radius edge it
                    // is 0.2. Both branches give 1 at a ratio of exactly 0.2.
                    float distVal = distancesqr / maxRadiusSqr;
                    if (distVal < 0.2f)
                    {
                        distVal = 1.0f;
                    }
                    else
                    {
                        distVal = (1.0f / distVal) / 5.0f;
                    }
                    hitable.Hit(explosiveItem, distVal, null);
                }
            }
        }
    }
}
