// Stand-in for the Unity engine (UnityEngine.AI): NavMesh queries and NavMeshHit. There is no navigation
// mesh: the ground stands for it. Sampling casts a ray straight down through the sample point (from maxDistance above
// to maxDistance below) onto the colliders (Physics.Raycast) and answers the point where it meets them. Area names are
// the engine's built-in ones.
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
            RaycastHit ground;
            bool found = Physics.Raycast(new Ray(sourcePosition + Vector3.up * maxDistance, Vector3.down), out ground, 2f * maxDistance);
            hit = new NavMeshHit { position = ground.point };
            return found;
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position;
    }
}
