/*
 * Gives a fence 2000 hit points at start. Its game object is destroyed once hits reduce that to
 * zero or below.
 */
using Controllers.World.Base;
using UnityEngine;

namespace Models
{
    public class FenceDestructible : MonoBehaviour, IDestructibleThing
    {
        float _maxHp;
        float _currentHp;


        void Start()
        {
            // This value is fixed for every fence and is not taken from the inspector.
            _maxHp = 2000;
            _currentHp = _maxHp;
        }

        public void Hit(ItemHolder item)
        {
            _currentHp -= item.Item.BaseProperties.DamagePoints;

            if (_currentHp <= 0)
            {
                SelfDestroy();
            }
        }

        public float GetHp()
        {
            return _currentHp;
        }

        public float GetMaxHp()
        {
            return _maxHp;
        }

        void SelfDestroy()
        {
            GameObject.Destroy(gameObject);
        }
    }
}
