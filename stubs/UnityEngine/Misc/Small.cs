// Stand-in for UnityEngine.Light, TextMesh, QualitySettings, GUI, GUILayout and GUILayoutOption (Unity engine): plain; values are kept, nothing is drawn.
namespace UnityEngine
{
    public class Light : Behaviour { }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize;
    }

    public static class QualitySettings
    {
        private static int level = 5;

        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = index; }
    }

    public class GUILayoutOption { }

    /// <summary>Immediate-mode GUI: nothing is drawn and no button is ever pressed.</summary>
    public static class GUI
    {
        public static Color color = Color.white;

        public static bool Button(Rect position, string text) { return false; }
        public static void Label(Rect position, string text) { }
    }

    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
    }
}
