// Stand-in for the Unity engine (UnityEngine): QualitySettings. Keeps the chosen level among the engine's
// default level names.
namespace UnityEngine
{
    public static class QualitySettings
    {
        private static readonly string[] Names = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        private static int _level = 3;

        public static string[] names
        {
            get { return (string[])Names.Clone(); }
        }

        public static int GetQualityLevel()
        {
            return _level;
        }

        public static void SetQualityLevel(int index)
        {
            _level = Mathf.Clamp(index, 0, Names.Length - 1);
        }
    }
}
