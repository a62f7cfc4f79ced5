using UnityEngine;

namespace Controllers
{
    // An object that the ObjectPoolController keeps for reuse instead of destroying it.
    public interface IPoolObject
    {
        /// <summary>
        /// RocketController marks itself free here and resets its scale in OnObjectGetFromPull.
        /// </summary>
        void OnObjectPulled();

        void OnObjectGetFromPull();

        Transform GetCachedTransform();
    }
}
