// Stand-in for Unity's immediate-mode GUI (engine stand-in): GUI, GUILayout, GUISkin, GUIStyle, GUIContent; nothing is drawn, each OnGUI pass records its controls and answers presses the host queued.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Records each OnGUI pass as a flat list of labels, boxes, buttons, toggles and sliders keyed
    /// by their text. Those controls are answered from presses and slider values the host queued
    /// before the pass. Unlike Unity, nothing is drawn or laid out, and rects, styles and layout
    /// options are ignored.
    /// </summary>
    public class GUIContent
    {
        public string text;
        public GUIContent(string text) { this.text = text; }
    }

    public class GUIStyle
    {
        public string name = "";
        public GUIStyle() { }
        public GUIStyle(string name) { this.name = name; }
        public static GUIStyle none => new GUIStyle();
    }

    public class GUISkin : Object
    {
        readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();
        // A style the skin lacks is made (blank) on first use, since nothing is drawn.
        public GUIStyle GetStyle(string name)
        {
            GUIStyle s;
            if (!styles.TryGetValue(name ?? "", out s)) styles[name ?? ""] = s = new GUIStyle(name ?? "");
            return s;
        }
    }

    // Sizes are not laid out here, so an option carries nothing.
    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public class GUI
    {
        static GUISkin defaultSkin, current;
        static readonly List<string> queued = new List<string>(), presses = new List<string>();
        static readonly List<float> queuedSliders = new List<float>(), sliders = new List<float>();
        static List<GUIControl> pass = new List<GUIControl>();

        public static bool enabled = true;
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static int depth;
        public static Color color = Color.white;
        public static GUISkin skin
        {
            get { return current ?? (current = defaultSkin ?? (defaultSkin = new GUISkin { name = "GameSkin" })); }
            set { current = value; }
        }

        // Host API: the controls of the last finished OnGUI pass, and input for the next pass.
        public class GUIControl
        {
            public string kind; // "label", "box", "button", "toggle", "slider"
            public string text;
            public bool on;
            public float value;
        }
        public static List<GUIControl> LastPass = new List<GUIControl>();
        public static void QueuePress(string text) { queued.Add(text ?? ""); }
        public static void QueueSlider(float value) { queuedSliders.Add(value); }

        internal static void BeginPass()
        {
            pass = new List<GUIControl>();
            presses.AddRange(queued); queued.Clear();
            sliders.AddRange(queuedSliders); queuedSliders.Clear();
        }
        internal static void EndPass()
        {
            LastPass = pass;
            presses.Clear(); sliders.Clear();
        }
        // Tests starting a fresh world.
        internal static void Reset()
        {
            queued.Clear(); presses.Clear(); queuedSliders.Clear(); sliders.Clear();
            pass = new List<GUIControl>(); LastPass = new List<GUIControl>();
            enabled = true; matrix = Matrix4x4.identity; depth = 0; color = Color.white; current = null;
        }

        internal static GUIControl Record(string kind, string text)
        {
            var c = new GUIControl { kind = kind, text = text ?? "" };
            pass.Add(c);
            return c;
        }
        internal static string Name(Texture t) => t == null ? "" : t.name;
        internal static bool Pressed(GUIControl c)
        {
            if (!enabled) return false;
            int i = presses.IndexOf(c.text);
            if (i < 0) return false;
            presses.RemoveAt(i);
            return true;
        }
        internal static bool DoButton(string text) => Pressed(Record("button", text));
        // A toggle is pressed by its own text or by the label just before it (its row's name).
        internal static bool DoToggle(bool value, string text)
        {
            GUIControl label = pass.Count > 0 && pass[pass.Count - 1].kind == "label" ? pass[pass.Count - 1] : null;
            GUIControl c = Record("toggle", text);
            if (Pressed(c) || (label != null && Pressed(label))) value = !value;
            c.on = value;
            return value;
        }
        internal static float DoSlider(float value, float left, float right)
        {
            GUIControl c = Record("slider", "");
            if (enabled && sliders.Count > 0) { value = Mathf.Clamp(sliders[0], Mathf.Min(left, right), Mathf.Max(left, right)); sliders.RemoveAt(0); }
            c.value = value;
            return value;
        }

        public static bool Button(Rect r, string text) => DoButton(text);
    }

    public class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] o) { GUI.Record("label", text); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] o) { GUI.Record("label", text); }
        public static void Box(string text, GUIStyle style, params GUILayoutOption[] o) { GUI.Record("box", text); }
        public static void Box(Texture image, GUIStyle style, params GUILayoutOption[] o) { GUI.Record("box", GUI.Name(image)); }
        public static bool Button(string text, params GUILayoutOption[] o) => GUI.DoButton(text);
        public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] o) => GUI.DoButton(GUI.Name(image));
        public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] o) => GUI.DoButton(content == null ? "" : content.text);
        public static bool Toggle(bool value, string text, params GUILayoutOption[] o) => GUI.DoToggle(value, text);
        public static float HorizontalSlider(float value, float left, float right, params GUILayoutOption[] o) => GUI.DoSlider(value, left, right);

        public static void BeginArea(Rect r, GUIStyle style) { }
        public static void EndArea() { }
        public static void BeginHorizontal(params GUILayoutOption[] o) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] o) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] o) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] o) { }
        public static void EndVertical() { }
        /// <summary>
        /// Returns the position it was given, so a scroll view never scrolls here, unlike Unity,
        /// which returns the position after the user scrolls.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] o) => scrollPosition;
        public static void EndScrollView() { }
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }

        public static GUILayoutOption Width(float w) => new GUILayoutOption();
        public static GUILayoutOption Height(float h) => new GUILayoutOption();
        public static GUILayoutOption MinWidth(float w) => new GUILayoutOption();
        public static GUILayoutOption MaxHeight(float h) => new GUILayoutOption();
    }
}
