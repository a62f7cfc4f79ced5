// Stand-in for the Unity engine (UnityEngine): Terrain, TerrainData, TreeInstance. A flat terrain holder:
// heights sample as 0, tree instances and size are what is set. The active terrain is the first enabled one
// in the loaded scenes (none when no terrain exists).
namespace UnityEngine
{
    public class Terrain : Behaviour
    {
        public static Terrain activeTerrain
        {
            get
            {
                foreach (Terrain terrain in FindObjectsOfType<Terrain>())
                {
                    if (terrain.enabled)
                    {
                        return terrain;
                    }
                }
                return null;
            }
        }

        public TerrainData terrainData = new TerrainData();

        /// <summary>
        /// Always 0 here; Unity samples the terrain's heightmap at the position.
        /// </summary>
        public float SampleHeight(Vector3 worldPosition)
        {
            return 0f;
        }
    }

    public class TerrainData : Object
    {
        public Vector3 size = new Vector3(1000f, 600f, 1000f);
        public TreeInstance[] treeInstances = new TreeInstance[0];

        public int treeInstanceCount
        {
            get { return treeInstances.Length; }
        }

        public Bounds bounds
        {
            get { return new Bounds(size * 0.5f, size); }
        }
    }

    public struct TreeInstance
    {
        public Vector3 position;
        public float heightScale;
    }
}
