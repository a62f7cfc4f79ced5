// Stand-in for the Unity engine (UnityEngine.AI): NavMesh queries and NavMeshHit. There is no navigation
// mesh: sampling finds nothing. Area names are the engine's built-in ones.
namespace UnityEngine.AI
{
    public static class NavMesh
    {
        private static readonly string[] AreaNames = { "Walkable", "Not Walkable", "Jump" };

        public static int GetAreaFromName(string areaName)
        {
            return System.Array.IndexOf(AreaNames, areaName);
        }

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = default(NavMeshHit);
            return false;
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position;
    }
}
