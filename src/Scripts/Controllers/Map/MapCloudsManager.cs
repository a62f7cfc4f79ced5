/*
 * Runs a pool of top-down map clouds and the camera that shows them. Init first creates a
 * "CloudsRoot" object next to this one and turns the parent toward a random horizontal direction.
 * It then derives the cloud bounds and spawn radius from the camera controller's bounds,
 * pre-spawns a scattered pool, and switches everything off. While the manager is turned on, Update
 * creates or reuses one cloud every SpawnTime seconds, placed around this object's position. Each
 * cloud moves itself and frees itself when it leaves the X or Z bounds.
 */
using System.Collections.Generic;
using Controllers.GameScenesManagement;
using UnityEngine;
using Utility;

namespace Controllers.Map
{
    public class MapCloudsManager : MonoBehaviour
    {
        [HideInInspector]
        public List<MapCloudController> Clouds = new List<MapCloudController>();
        /// <summary>
        /// A margin added outside the camera controller's X and Z bounds, so a cloud is freed only
        /// after passing the camera bounds by this much.
        /// </summary>
        public float CloudBoundsEps = 10;

        public float WindSpeed = 1f;
        public float SpawnTime = 1;
        public int PoolCount = 10;
        public Vector2 FadeOffset = new Vector2(2.51f, -1.15f);
        public Camera MapCamera;
        public ControlTopDownCameraByTouch _cameraController;

        private GameManager _gameManager;
        private float _spawnRadius;
        private GameObject _cloudsRoot;
        private Transform _parentTransform;
        private float _spawnTimer;
        private bool _active;

        public float[] BoundsX { get; set; }
        public float[] BoundsZ { get; set; }
        public float[] BoundsY { get; set; }

        public void Init()
        {
            _gameManager = GameManager.Instance;

            _cloudsRoot = new GameObject("CloudsRoot");
            _cloudsRoot.transform.position = Vector3.zero;
            _cloudsRoot.transform.rotation = Quaternion.identity;
            _cloudsRoot.transform.parent = transform.parent;

            _parentTransform = transform.parent;
            
            Vector2 randomVector2 = Random.insideUnitCircle;
            // Looking at a point one random unit-circle step away in the XZ plane gives the parent
            // a random yaw. This object is a child of the parent and turns with it, and clouds
            // move along this object's forward direction.
            _parentTransform.LookAt(transform.position +
                                    new Vector3(randomVector2.x, 0, randomVector2.y));

            // Bounds and the spawn radius must exist before the pool is prepared, because spawn
            // placement clamps to them.
            GetBounds();
            PrepareClouds();
            // The manager starts switched off; TurnOn must be called to show the clouds and start
            // spawning.
            TurnOff();
        }

        public void TurnOn()
        {
            _active = true;
            _cloudsRoot.SetActive(true);
            MapCamera.enabled = true;
        }

        public void TurnOff()
        {
            _active = false;
            MapCamera.enabled = false;
            _cloudsRoot.SetActive(false);
        }


        private void PrepareClouds()
        {
            for (int i = 0; i < PoolCount; i++)
            {
                // Pre-spawned clouds use the prepared placement, scattered through a sphere
                // instead of around the spawn point.
                CreateCloud(true);
            }
        }

        private void Update()
        {
            if (!_active)
            {
                return;
            }
            // With SpawnTime 1, a cloud is created or reused about once per second. The timer
            // resets to zero instead of subtracting SpawnTime, so any overshoot is dropped.
            _spawnTimer += Time.deltaTime;

            if (_spawnTimer >= SpawnTime)
            {
                CreateCloud(false);
                _spawnTimer = 0f;
            }
        }

        private void GetBounds()
        {
            // All bounds and the spawn radius come from the camera controller.
            if (_cameraController != null)
            {
                BoundsX = new[]
                    {_cameraController.BoundsX[0] - CloudBoundsEps, _cameraController.BoundsX[1] + CloudBoundsEps};
                // The Y range is narrowed by 5 on each side rather than widened. For example,
                // camera Y bounds of 10..50 give 15..45.
                BoundsY = new[] {_cameraController.BoundsY[0] + 5, _cameraController.BoundsY[1] - 5};
                BoundsZ = new[]
                    {_cameraController.BoundsZ[0] - CloudBoundsEps, _cameraController.BoundsZ[1] + CloudBoundsEps};

                // The spawn radius is half the diagonal of the XZ bounds. For example, X -60..60
                // and Z -80..80 give a diagonal of sqrt(120² + 160²) = 200, so the radius is 100.
                _spawnRadius = 0.5f * Vector2.Distance(new Vector2(BoundsX[0], BoundsZ[0]),
                    new Vector2(BoundsX[1], BoundsZ[1]));

                Vector3 t = transform.localPosition;
                // Places this object one spawn radius back along the parent's local z axis, away
                // from the parent's position.
                t.z = -_spawnRadius;
                transform.localPosition = t;
            }
        }

        public void CreateCloud(bool prepared)
        {
            // A reused cloud always gets its spawn parameters with forPrepare false.
            MapCloudController cloud = GetFreeCloudFromPool();

            if (cloud != null)
            {
                cloud.IsFree = false;
                SetSpawnParameters(cloud);
            }
            else
            {
                // New clouds are instantiated only while Clouds.Count is at most PoolCount. Beyond
                // that, a spawn finding no free cloud is skipped.
                if (Clouds.Count <= PoolCount)
                {
                    // Random.Range with int arguments excludes the maximum, so one of
                    // TopDownCloud1 to TopDownCloud4 is chosen.
                    string cloudName = "TopDownCloud" + Random.Range(1, 5);
                    GameObject cloudObject =
                        AssetResourcesManager.InstantiateFromReference(cloudName, _cloudsRoot, false);
                    MapCloudController controller = cloudObject.GetComponent<MapCloudController>();
                    controller.Init(_gameManager, this);
                    SetSpawnParameters(controller, prepared);
                    Clouds.Add(controller);
                }
            }
        }

        private void SetSpawnParameters(MapCloudController cloud, bool forPrepare = false)
        {
            Vector3 position;

            if (forPrepare)
            {
                // A prepared cloud starts at a random point within a sphere of the spawn radius
                // around the world origin.
                Vector3 direction = Random.insideUnitSphere * _spawnRadius;
                position = direction;
            }
            else
            {
                // Each axis gets a random sign, so the offset runs along one of the four diagonals
                // of this object's right and up axes, scaled by a random factor from 0 to the
                // spawn radius.
                Vector3 positionX = Random.Range(0, 100) < 50 ? -transform.right : transform.right;
                Vector3 positionY = Random.Range(0, 100) < 50 ? -transform.up : transform.up;
                position = transform.position + (positionX + positionY) * Random.Range(0, _spawnRadius);
            }

            // Each coordinate is clamped onto its bounds, so the cloud starts on or inside the
            // edges.
            if (position.x <= BoundsX[0])
            {
                position.x = BoundsX[0];
            }
            if (position.x >= BoundsX[1])
            {
                position.x = BoundsX[1];
            }
            
            if (position.y <= BoundsY[0])
            {
                position.y = BoundsY[0];
            }
            if (position.y >= BoundsY[1])
            {
                position.y = BoundsY[1];
            }
            
            if (position.z <= BoundsZ[0])
            {
                position.z = BoundsZ[0];
            }
            if (position.z >= BoundsZ[1])
            {
                position.z = BoundsZ[1];
            }

            // After clamping, y is lowered by another 1 to 10, so a cloud can end up below
            // BoundsY[0].
            position.y = position.y - Random.Range(1f, 10f);


            cloud.transform.position = position;

            float scale = Random.Range(0.1f, 0.5f);

            // The x scale is twice the z scale; for example, a scale of 0.3 gives (0.6, 1, 0.3).
            cloud.transform.localScale = new Vector3(scale * 2, 1, scale);
        }

        private MapCloudController GetFreeCloudFromPool()
        {
            // A linear scan that returns the first free cloud, or null when none is free.
            foreach (var cloud in Clouds)
            {
                if (cloud.IsFree)
                {
                    return cloud;
                }
            }

            return null;
        }

        private void OnDrawGizmos()
        {
            if (_parentTransform != null)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawWireSphere(_parentTransform.position, 2);
                Gizmos.color = Color.green;
                Gizmos.DrawWireSphere(transform.position, 2);
                Gizmos.DrawLine(transform.position, transform.position + transform.right * _spawnRadius);
                Gizmos.DrawLine(transform.position, transform.position + -transform.right * _spawnRadius);
            }
        }
    }
}
