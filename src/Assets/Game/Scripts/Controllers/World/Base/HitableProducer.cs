/*
 * Abstract base for pooled scene objects that can be hit and yield products. Subclasses supply hit
 * handling, material type, the product list and size, Produce and the pool hooks. Health is left
 * out: the hp getters report -1 unless overridden, SetMaxHp and SetCurrentHp do nothing, and
 * NeedShowDamage is always false.
 */
using System.Collections.Generic;
using Controllers.World.Base;
using Models;
using Models.Items;
using UnityEngine;

namespace Controllers.World.Base
{
    public abstract class HitableProducer : MonoBehaviour, IHitable, IProducer, IPoolObject
    {
        public abstract void Hit(ItemBase item, float damage, Vector3? hitPos = null);

        public virtual void SetMaxHp(float newHp)
        {
        }

        public virtual float GetMaxHp()
        {
            return -1;
        }

        public virtual float GetCurrentHp()
        {
            return -1;
        }

        public virtual TemplateBase GetTemplate()
        {
            return null;
        }

        /// <summary>
        /// Not virtual, unlike SetMaxHp, so subclasses cannot override it.
        /// </summary>
        public void SetCurrentHp(float hp)
        {
            
        }

        public bool NeedShowDamage()
        {
            return false;
        }

        public abstract MaterialType GetMaterialType();

        public abstract List<KeyValuePair<ItemBase, int>> Products { get; set; }
        public abstract int ProductSize { get; set; }
        
        public abstract ItemHolder Produce(KeyValuePair<ItemBase, int> item, int idx, int count);

        public abstract void OnObjectPulled();

        public abstract void OnObjectGetFromPull();

        public abstract Transform GetCachedTransform();
    }
}
