using Controllers.Characters.LifeForm;
using UnityEngine;

namespace Controllers.Target
{
    /// <summary>
    /// Marks an object that can be aimed at and seen as a target (the player, an animal).
    /// </summary>
    public class ImTarget : MonoBehaviour
    {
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

        public bool IsAlive()
        {
            BasicLifeForm lifeForm = GetComponentInParent<BasicLifeForm>();
            return lifeForm == null || lifeForm.IsAlive();
        }
    }
}
