/*
 * Spawns and recycles drifting clouds over the top-down map, and switches the map camera along
 * with them. Init must run first: it creates a CloudsRoot holder, turns the parent toward a random
 * horizontal direction, derives the bounds, fills the pool and leaves everything off. While the
 * clouds are on, Update spawns one cloud every SpawnTime seconds, reusing any cloud that
 * MapCloudController has marked free.
 */
using System.Collections.Generic;
using Assets.Scripts.Utility;
using UnityEngine;

namespace Assets.Scripts.Controllers.Map
{
    public class MapCloudsManager : MonoBehaviour
    {
        public Camera MapCamera;
        public ControlTopDownCameraByTouch _cameraController;
        public float CloudBoundsEps = 10f;
        public float WindSpeed = 1f;
        public float SpawnTime = 1f;
        public int PoolCount = 10;

        public Vector2 FadeOffset = new Vector2(2.51f, -1.15f);

        private GameManager _gameManager;
        private GameObject _cloudsRoot;

        [HideInInspector]
        public List<MapCloudController> Clouds = new List<MapCloudController>();

        private float _spawnRadius;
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
            var dir = Random.insideUnitCircle;
            // Turning the parent also turns this child, so the wind direction that clouds read
            // from transform.forward is random for each Init.
            _parentTransform.LookAt(transform.position + new Vector3(dir.x, 0f, dir.y));

            GetBounds();
            PrepareClouds();
            // Deactivating CloudsRoot also stops every cloud's Update, so the pooled clouds stay
            // frozen until TurnOn.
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
            for (var i = 0; i < PoolCount; i++)
            {
                CreateCloud(true);
            }
        }

        private void Update()
        {
            if (!_active)
            {
                return;
            }

            _spawnTimer += Time.deltaTime;

            if (_spawnTimer >= SpawnTime)
            {
                CreateCloud(false);
                // The timer is reset rather than reduced by SpawnTime, so any overshoot past
                // SpawnTime is dropped.
                _spawnTimer = 0f;
            }
        }

        private void GetBounds()
        {
            if (_cameraController != null)
            {
                BoundsX = new[] { _cameraController.BoundsX[0] - CloudBoundsEps, _cameraController.BoundsX[1] + CloudBoundsEps };
                // The Y bounds are pulled 5 units inside the camera's range, while X and Z are
                // widened by CloudBoundsEps.
                BoundsY = new[] { _cameraController.BoundsY[0] + 5f, _cameraController.BoundsY[1] - 5f };
                BoundsZ = new[] { _cameraController.BoundsZ[0] - CloudBoundsEps, _cameraController.BoundsZ[1] + CloudBoundsEps };
                // The spawn radius is half the diagonal of the X/Z bounds. For example, camera
                // bounds of 0..100 with an eps of 10 give 120 by 120, a diagonal of about 169.7
                // and a radius of about 84.9.
                _spawnRadius = 0.5f * Vector2.Distance(new Vector2(BoundsX[0], BoundsZ[0]), new Vector2(BoundsX[1], BoundsZ[1]));
                var pos = transform.localPosition;
                pos.z = -_spawnRadius;
                transform.localPosition = pos;
            }
        }

        public void CreateCloud(bool prepared)
        {
            // A free pooled cloud is always respawned at the edge, whatever prepared says, because
            // SetSpawnParameters gets its default here.
            var cloud = GetFreeCloudFromPool();
            if (cloud != null)
            {
                cloud.IsFree = false;
                SetSpawnParameters(cloud);
                return;
            }

            // A new cloud is instantiated only while Clouds.Count is at most PoolCount; otherwise
            // the request is dropped.
            if (Clouds.Count <= PoolCount)
            {
                // Random.Range with ints excludes its upper limit, so this picks one of
                // TopDownCloud1 to TopDownCloud4.
                var cloudName = "TopDownCloud" + Random.Range(1, 5);

                var go = AssetResourcesManager.InstantiateFromReference(cloudName, _cloudsRoot);
                var controller = go.GetComponent<MapCloudController>();
                controller.Init(_gameManager, this);

                SetSpawnParameters(controller, prepared);

                Clouds.Add(controller);
            }
        }

        private void SetSpawnParameters(MapCloudController cloud, bool forPrepare = false)
        {
            Vector3 pos;
            if (forPrepare)
            {
                // Prepared clouds fill a sphere of the spawn radius around the world origin, so
                // the sky is already populated when the clouds are first switched on.
                var rndPos = Random.insideUnitSphere * _spawnRadius;
                pos = rndPos;
            }
            else
            {
                // Edge spawns go out from this object along one of the four diagonals of its right
                // and up axes, each sign picked with even odds, at a random distance up to the
                // radius.
                var rndXPositive = Random.Range(0, 100) < 50 ? -transform.right : transform.right;
                var rndYPositive = Random.Range(0, 100) < 50 ? -transform.up : transform.up;

                pos = transform.position + (rndXPositive + rndYPositive) * Random.Range(0f, _spawnRadius);
            }

            // Each axis is clamped into its bounds; for example, x of 130 with BoundsX of -10..110
            // becomes 110.
            if (pos.x <= BoundsX[0])
            {
                pos.x = BoundsX[0];
            }

            if (pos.x >= BoundsX[1])
            {
                pos.x = BoundsX[1];
            }

            if (pos.y <= BoundsY[0])
            {
                pos.y = BoundsY[0];
            }

            if (pos.y >= BoundsY[1])
            {
                pos.y = BoundsY[1];
            }

            if (pos.z <= BoundsZ[0])
            {
                pos.z = BoundsZ[0];
            }

            if (pos.z >= BoundsZ[1])
            {
                pos.z = BoundsZ[1];
            }

            cloud.transform.position = pos;
            var randomScale = Random.Range(0.1f, 0.5f);
            // X is always twice Z, so the footprint ranges from 0.2 by 0.1 up to 1.0 by 0.5.
            cloud.transform.localScale = new Vector3(randomScale * 2f, 1f, randomScale);
        }

        private MapCloudController GetFreeCloudFromPool()
        {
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
                // This is an editor aid: red marks the parent, and green marks this spawn origin,
                // with a line spanning the spawn radius to either side.
                Gizmos.color = Color.red;
                Gizmos.DrawWireSphere(_parentTransform.position, 2f);

                Gizmos.color = Color.green;
                Gizmos.DrawWireSphere(transform.position, 2f);
                Gizmos.DrawLine(transform.position, transform.position + transform.right * _spawnRadius);
                Gizmos.DrawLine(transform.position, transform.position - transform.right * _spawnRadius);
            }
        }
    }
}
