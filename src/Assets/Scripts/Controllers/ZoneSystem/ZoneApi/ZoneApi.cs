/*
 * Base for zone components. Awake forwards to the overridable OnAwake, subclasses must give a
 * center, and GetRandomPointVector3 returns the origin unless overridden.
 */
using UnityEngine;

namespace Controllers.ZoneSystem.ZoneApi
{
    public abstract class ZoneApi : MonoBehaviour
    {
        private void Awake()
        {
            OnAwake();
        }

        public virtual Vector3 GetRandomPointVector3()
        {
            return Vector3.zero;
        }

        public abstract Vector3 GetCenter();

        protected virtual void OnAwake()
        {
        }
    }
}
