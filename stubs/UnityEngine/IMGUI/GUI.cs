// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle, GUILayoutOption): nothing
// is drawn; the player loop sends OnGUI once a frame and the text of each label and button laid out
// in that pass is kept in GUILayout.texts.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class GUIStyle
    {
        public int fontSize { get; set; }
    }

    public sealed partial class GUISkin
    {
        public GUIStyle label { get; set; } = new GUIStyle();
    }

    public sealed class GUILayoutOption
    {
        internal readonly string type;
        internal readonly float value;
        internal GUILayoutOption(string type, float value) { this.type = type; this.value = value; }
    }

    public static partial class GUI
    {
        static GUI() { PlayerLoop.onReset += () => { color = Color.white; skin = new GUISkin(); }; }

        public static Color color { get; set; } = Color.white;
        public static GUISkin skin { get; set; } = new GUISkin();
    }

    public static partial class GUILayout
    {
        /// <summary>The text of each label and button laid out in this frame's OnGUI pass, in order.</summary>
        public static readonly List<string> texts = new List<string>();

        /// <summary>Texts of the buttons that report a click the next time they are laid out (the host's side).</summary>
        public static readonly HashSet<string> clicks = new HashSet<string>();

        static GUILayout()
        {
            PlayerLoop.onLateFrame += () => texts.Clear();
            PlayerLoop.onReset += () => { texts.Clear(); clicks.Clear(); };
        }

        public static void Label(string text, params GUILayoutOption[] options) { texts.Add(text); }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            texts.Add(text);
            return clicks.Remove(text);
        }

        public static GUILayoutOption Height(float height) { return new GUILayoutOption("Height", height); }

        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
    }
}
