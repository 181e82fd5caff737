// Stand-in for the Unity engine's QualitySettings (UnityEngine): the default list of quality levels and the current one.
namespace UnityEngine {
    public static class QualitySettings {
        private static readonly string[] s_Names = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        internal const int DefaultLevel = 5;
        private static int s_Level = DefaultLevel;

        public static string[] names { get { return (string[])s_Names.Clone(); } }

        public static int GetQualityLevel() {
            return s_Level;
        }

        public static void SetQualityLevel(int index) {
            SetQualityLevel(index, true);
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges) {
            s_Level = Mathf.Clamp(index, 0, s_Names.Length - 1);
        }

        internal static void ResetState() {
            s_Level = DefaultLevel;
        }
    }
}
