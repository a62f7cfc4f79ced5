// Stand-in for NavMeshComponents (Unity's navigation components package, kept by the game under the
// namespace ThirdParty.NavMeshComponents): the nav mesh surface and the builder that bakes a nav mesh
// around a moving agent. No nav mesh is baked; the volumes are plain boxes.
using UnityEngine;

namespace ThirdParty.NavMeshComponents
{
    public interface INavMeshBox
    {
        Bounds GetBounds();
    }

    public class NavMeshSurface : MonoBehaviour
    {
        public Vector3 center;
        public Vector3 size;
    }

    public class LocalNavMeshBuilder : MonoBehaviour, INavMeshBox
    {
        private readonly Vector3 _size = new Vector3(60f, 30f, 60f);
        private Transform _agent;

        public void Initialize()
        {
        }

        public void FollowToAgent(Transform agent)
        {
            _agent = agent;
        }

        public void ManualUpdate(float deltaTime)
        {
            if (_agent != null)
            {
                transform.position = _agent.position;
            }
        }

        public void ManualDestroy()
        {
            Destroy(gameObject);
        }

        public Bounds GetBounds()
        {
            return new Bounds(transform.position, _size);
        }
    }
}
