/*
 * Gives a zone, defined by a mesh on this object, a centre and random points on the ground within
 * it. Initialize must be called to fill Center from the mesh renderer's bounds; it also hides the
 * renderer so the zone mesh is not drawn. GetRandomPointInside picks one mesh triangle by index,
 * takes a random point in it through the Triangle struct and converts that point to world space.
 * GetRandomPointVector3 then drops the point onto the active terrain.
 */
using UnityEngine;

namespace Controllers.ZoneSystem.ZoneApi
{
    public class NavigationZoneApi : ZoneApi
    {
        public Vector3 Center;

        public bool EnableDebug { get; set; }

        public void Initialize()
        {
            CalculateZoneCenter();
        }

        private void CalculateZoneCenter()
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

        /// <summary>
        /// Вернет рандомную позицию в коллайдере
        /// </summary>
        /// <returns></returns>
        public Vector3 GetRandomPointInside()
        {
            var meshFilter = GetComponent<MeshFilter>();
            if (meshFilter != null)
            {
                var mesh = meshFilter.sharedMesh;
                if (mesh != null)
                {
                    // Mesh triangles are stored as index triples, so 12 indices give 4 triangles
                    // and Random.Range returns 0 to 3; triangle 2 reads indices 6, 7 and 8.
                    var triangleCount = mesh.triangles.Length / 3;
                    var triangle = Random.Range(0, triangleCount);
                    var localTriangle = new Triangle()
                    {
                        VertexA = mesh.vertices[mesh.triangles[triangle * 3]],
                        VertexB = mesh.vertices[mesh.triangles[triangle * 3 + 1]],
                        VertexC = mesh.vertices[mesh.triangles[triangle * 3 + 2]],
                    };
                    return transform.TransformPoint(localTriangle.GetRandomPoint());
                }
                else
                    return Vector3.zero;
            }
            return Vector3.zero;
        }

        public override Vector3 GetRandomPointVector3()
        {
            var result = GetRandomPointInside();
            // Only the height is replaced, using the active terrain's height sampled at the
            // point's x and z.
            result.y = Terrain.activeTerrain.SampleHeight(result);
            return result;
        }

        public override Vector3 GetCenter()
        {
            return Center;
        }
    }

    public struct Triangle
    {
        public Vector3 VertexA;
        public Vector3 VertexB;
        public Vector3 VertexC;

        public Vector3 GetRandomPoint()
        {
            // A point on AB, a point on AC, then a point between them keeps the result inside the
            // triangle; with all three factors at 0.5 it is the midpoint between the midpoints of
            // AB and AC.
            var ab = VertexA + (VertexB - VertexA) * Random.Range(0f, 1f);
            var ac = VertexA + (VertexC - VertexA) * Random.Range(0f, 1f);
            return ab + (ac - ab) * Random.Range(0f, 1f);
        }
    }
}
