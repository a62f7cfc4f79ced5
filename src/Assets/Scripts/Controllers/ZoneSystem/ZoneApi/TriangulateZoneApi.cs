/*
 * Provides a zone's centre and random ground points from a mesh on this object. OnAwake stores the
 * renderer's bounds centre in Center and hides the renderer; with no renderer, Center is the
 * origin. GetRandomPointVector3 picks a mesh triangle by index, takes a point in it through
 * Triangle, converts that point to world space and sets its height from the active terrain.
 */
using UnityEngine;

namespace Controllers.ZoneSystem.ZoneApi
{
    public class TriangulateZoneApi : ZoneApi
    {
        public Vector3 Center;

        protected override void OnAwake()
        {
            var rendererZone = gameObject.GetComponent<MeshRenderer>();
            if (rendererZone != null)
            {
                Center = rendererZone.bounds.center;
                rendererZone.enabled = false;
            }
            else
                Center = Vector3.zero;
        }

        public override Vector3 GetCenter()
        {
            return Center;
        }

        public override Vector3 GetRandomPointVector3()
        {
            var meshFilter = GetComponent<MeshFilter>();
            if (meshFilter != null)
            {
                var mesh = meshFilter.sharedMesh;
                if (mesh != null)
                {
                    var triangleCount = mesh.triangles.Length / 3;
                    var triangle = Random.Range(0, triangleCount);
                    var localTriangle = new Triangle()
                    {
                        VertexA = mesh.vertices[mesh.triangles[triangle * 3]],
                        VertexB = mesh.vertices[mesh.triangles[triangle * 3 + 1]],
                        VertexC = mesh.vertices[mesh.triangles[triangle * 3 + 2]],
                    };

                    var result = transform.TransformPoint(localTriangle.GetRandomPoint());
                    result.y = Terrain.activeTerrain.SampleHeight(result);
                    return result;
                }
                else
                    return Vector3.zero;
            }
            // Without a mesh filter or a shared mesh the zone has no shape, so the origin is
            // returned.
            return Vector3.zero;
        }
    }
}
