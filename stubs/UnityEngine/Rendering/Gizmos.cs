// Stand-in for the Unity engine (UnityEngine): Gizmos (editor drawing). Keeps the colour; draws nothing.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color = Color.white;

        /// <summary>
        /// Draws nothing; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}
