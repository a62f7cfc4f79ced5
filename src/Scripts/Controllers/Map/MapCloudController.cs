/*
 * Moves a pooled map cloud each frame along the clouds manager's forward direction at the
 * manager's wind speed. Once the cloud leaves the manager's X or Z bounds, it returns itself to
 * the pool. Nothing happens before Init is called, and a cloud marked free stays still until the
 * manager takes it again.
 */
using UnityEngine;
using Utility;

namespace Controllers.Map
{
    public class MapCloudController : MonoBehaviour
    {
        public Transform Fade;
        public bool IsFree { get; set; }

        private MapCloudsManager _cloudsManager;
        private bool _initialized;

        [HideInInspector]
        public Transform CashedTransform;
        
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
                if (IsOutOfBounds())
                {
                    BackToPool();
                }
            }
        }

        private void Move()
        {
            // WindSpeed is applied as a distance per frame, with no deltaTime factor.
            CashedTransform.Translate(_cloudsManager.transform.forward * _cloudsManager.WindSpeed, Space.World);
        }

        private bool IsOutOfBounds()
        {
            Vector3 position = CashedTransform.position;
            bool outOfBoundsX = !position.x.InRange(_cloudsManager.BoundsX[0], _cloudsManager.BoundsX[1]);
            bool outOfBoundsZ = !position.z.InRange(_cloudsManager.BoundsZ[0], _cloudsManager.BoundsZ[1]);

            return outOfBoundsX || outOfBoundsZ;
        }

        private void BackToPool()
        {
            IsFree = true;
            // The cloud is parked at the origin while free; the manager sets a new position when
            // it reuses the cloud.
            CashedTransform.position = Vector3.zero;
        }
    }
}
