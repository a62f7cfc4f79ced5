using System.Collections;
using Models;
using Models.Items;
using UnityEngine;
using Controllers.World.Base;
using System.Collections.Generic;

namespace Controllers.Explosive
{
    public class ExplosiveObject : MonoBehaviour
    {
        private ItemPropertiesExplosive _explosiveProperties;

        public void Explode(ItemBase explosiveItem)
        {
            _explosiveProperties = explosiveItem.Weapon.ExplosiveProperties;
            var position = transform.position;
            // One object can return several colliders, and the hitTargets set keeps it to one hit.
            var hitColliders = Physics.OverlapSphere(position, _explosiveProperties.MaxRadius);

            var noCorpsesColliders = new List<Collider>();
            var corpsesColliders = new List<Collider>();

            foreach (var coll in hitColliders)
            {
                var rigidbody = coll.GetComponent<Rigidbody>();
                if (rigidbody != null)
                {
                    //верно: если физический объект (моделька ящика под ногами), то добавляем силу через ригидбоди

                    rigidbody.AddExplosionForce(explosiveItem.Weapon.ExplosiveProperties.MaxExplosiveForce, position, _explosiveProperties.MaxRadius, 1f); //аналогично тому, как если стрелять по ящику

                    // Physics bodies are damaged a second later, after the force has acted.
                    corpsesColliders.Add(coll);
                }
                else
                {
                    noCorpsesColliders.Add(coll);
                }
            }
            // Shared by both coroutines, so a target reached through colliders in both lists takes
            // damage only once, from the first pass.
            var hitTargets = new HashSet<IHitable>();
            StartCoroutine(MakeDamageCoroutine(explosiveItem, noCorpsesColliders, 0, hitTargets)); //верно: объекты, что не являются физическими объектами (в данном случае - игроки и враги), прямо так не толкаем (иначе у человека нужно иммунитет к опрокидыванию снимать), но наносим урон
            StartCoroutine(MakeDamageCoroutine(explosiveItem, corpsesColliders, 1, hitTargets));   //наносим урон физическим объектам с задержкой, чтобы силу для объектов сначала расчитать (
        }

        private IEnumerator MakeDamageCoroutine(ItemBase explosiveItem, List<Collider> colliders, float delay, HashSet<IHitable> hitTargets)
        {
            // Radius and centre are read before the wait, so the delayed pass still uses this
            // explosion's values. Collider positions are read after it.
            var maxRadiusSqr = _explosiveProperties.MaxRadius * _explosiveProperties.MaxRadius;
            var explosionPos = transform.position;

            yield return new WaitForSeconds(delay);

            foreach (var coll in colliders)
            {
                // Colliders destroyed during the delay compare equal to null.
                if (coll == null)
                {
                    continue;
                }
                var hitable = coll.GetComponent<IHitable>();
                if (hitable == null)
                {
                    var reference = coll.GetComponent<HitableReference>();
                    if (reference != null)
                    {
                        hitable = reference.HitableObject.GetComponent<IHitable>();
                    }
                }
                if (hitable != null && hitTargets.Add(hitable))
                {
                    var vector = coll.transform.position - explosionPos;
                    float distanceSqr;
                    distanceSqr = vector.sqrMagnitude; //сравниваем квадраты растояний, так костыля с Mathf.Pow 5 раз не нужно

                    // Full damage up to sqrt(0.2) of the radius, then 1/(5·ratio), which joins at
                    // 1. With radius 10: 4.47 gives 1, 7.07 gives 0.4, and 10 gives 0.2. The
                    // distance is measured to the collider's transform, which can lie past the
                    // radius, giving less than 0.2.
                    var coeff = distanceSqr / maxRadiusSqr;
                    if (coeff < 0.2f)
                    {
                        coeff = 1f;
                    }
                    else
                    {
                        coeff = 1 / coeff / 5;
                    }
                    hitable.Hit(explosiveItem, coeff);
                }
            }
        }
    }
}
