// Stand-in for UnityEngine.Light, TextMesh, QualitySettings, GUI, GUILayout and GUILayoutOption (Unity engine): plain; values are kept, nothing is drawn; a GUI button is pressed only when the host names it.
namespace UnityEngine
{
    public class Light : Behaviour { }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public static class QualitySettings
    {
        private static int level = 5;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = index; }
    }

    public class GUILayoutOption { }

    /// <summary>Immediate-mode GUI: nothing is drawn; a button is pressed only when the host names its text.</summary>
    public static class GUI
    {
        public static Color color = Color.white;

        /// <summary>The text of the button the user presses in the next OnGUI (set by the host), or null.</summary>
        public static string PendingPress { get; set; }

        public static bool Button(Rect position, string text)
        {
            if (PendingPress == null || PendingPress != text) return false;
            PendingPress = null;
            return true;
        }
    }

    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { }
    }
}
