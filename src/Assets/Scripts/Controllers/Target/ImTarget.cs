using Controllers.Characters.LifeForm;
using Controllers.World.Base;
using UnityEngine;

namespace Controllers.Target
{
    /// <summary>
    /// Marks an object that can be aimed at and seen as a target (the player, an animal).
    /// </summary>
    public class ImTarget : MonoBehaviour
    {
        // What kind of target this is, as set on the object (a turret chooses by these)
        public bool Animal;
        public bool PredatorAnimal;
        public bool Humanoid;
        public bool EnemyHumanoid;

        private Transform _cachedTransform;

        public Transform CachedTransform
        {
            get
            {
                if (_cachedTransform == null)
                {
                    _cachedTransform = transform;
                }

                return _cachedTransform;
            }
        }

        // The part of the target that takes the hits
        public IHitable Hitable
        {
            get { return GetComponentInParent<IHitable>(); }
        }

        public bool IsAlive()
        {
            BasicLifeForm lifeForm = GetComponentInParent<BasicLifeForm>();
            return lifeForm == null || lifeForm.IsAlive();
        }
    }
}
