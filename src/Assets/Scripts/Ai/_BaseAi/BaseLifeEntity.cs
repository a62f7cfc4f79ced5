using Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Ai.Base
{
    /// <summary>
    /// A living body in the world: health points, damage, death, and the player it deals with.
    /// </summary>
    public class BaseLifeEntity : MonoBehaviour
    {
        public PlayerViewController Player;

        [SerializeField] protected float _maxHp = 100f;
        [SerializeField] protected float _currentHp = 100f;

        public bool IsDead
        {
            get { return _currentHp <= 0f; }
        }

        public void MakeDamage(float damage)
        {
            if (IsDead)
            {
                return;
            }

            _currentHp = Mathf.Max(0f, _currentHp - damage);
        }

        public virtual void SetDeadReward(Collider colliderObj, bool unmoveable = true)
        {
        }
    }
}
