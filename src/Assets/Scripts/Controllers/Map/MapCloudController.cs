/*
 * Moves one pooled map cloud along the manager's wind each frame while it is in use, and hands it
 * back to the pool once it leaves the manager's X/Z bounds. Init must run first, because Update
 * does nothing until then.
 */
using Assets.Scripts.Utility;
using UnityEngine;

namespace Assets.Scripts.Controllers.Map
{
    public class MapCloudController : MonoBehaviour
    {
        public Transform Fade;
        private MapCloudsManager _cloudsManager;

        private bool _initialized;
        [HideInInspector]
        public Transform CashedTransform;
        public bool IsFree { get; set; }

        public void Init(GameManager gameManager, MapCloudsManager cloudsManager)
        {
            _cloudsManager = cloudsManager;
            IsFree = false;
            _initialized = true;
            CashedTransform = transform;
        }

        private void Update()
        {
            if (_initialized && !IsFree)
            {
                Move();
                // Only X and Z are tested, so a cloud is recycled by horizontal drift alone,
                // whatever its height.
                if (IsOutOfBounds())
                {
                    BackToPool();
                }
            }
        }

        private void Move()
        {
            // The shift happens once per frame by forward times WindSpeed, in world space, so
            // rotation or parenting of the cloud does not change its path.
            CashedTransform.Translate(_cloudsManager.transform.forward * _cloudsManager.WindSpeed,Space.World);
        }

        private bool IsOutOfBounds()
        {
            var pos = CashedTransform.position;
            return
                !(pos.x.InRange(_cloudsManager.BoundsX[0], _cloudsManager.BoundsX[1]) &&
                    pos.z.InRange(_cloudsManager.BoundsZ[0], _cloudsManager.BoundsZ[1]));
        }

        private void BackToPool()
        {
            // Once IsFree is set, Update stops moving the cloud, and the manager's
            // GetFreeCloudFromPool can hand it out again.
            IsFree = true;
            CashedTransform.position = Vector3.zero;
        }
    }
}
