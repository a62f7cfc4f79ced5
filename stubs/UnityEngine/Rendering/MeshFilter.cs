// Stand-in for the Unity engine (UnityEngine): Mesh, MeshFilter.
// Plain holders of what is set (vertices, triangles, the filter's shared mesh); no mesh asset is loaded.
namespace UnityEngine
{
    public class Mesh : Object
    {
        /// <summary>
        /// Unity's vertices getter returns a copy; this field gives out the array itself.
        /// </summary>
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }
}
