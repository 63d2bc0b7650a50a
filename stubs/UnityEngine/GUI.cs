// Stand-in for Unity's IMGUI: GUI.Button answers true for the label the host clicked; labels, buttons and windows are recorded for the host's screen.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class GUIStyle
    {
        public string name = string.Empty;
        public int fontSize;
        public FontStyle fontStyle;
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { name = other.name; fontSize = other.fontSize; fontStyle = other.fontStyle; }
        /// <summary>
        /// Makes a new default style with that name, unlike Unity, which looks the name up in the
        /// current GUI skin.
        /// </summary>
        public static implicit operator GUIStyle(string str) { return new GUIStyle { name = str }; }
        public static GUIStyle none { get { return new GUIStyle(); } }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        // The label the host clicked, answered at the next OnGUI; what the last frame showed.
        internal static string clicked;
        static string answering;
        internal static readonly List<string> shown = new List<string>();
        static readonly List<string> drawing = new List<string>();

        internal static void BeginFrame() { answering = clicked; clicked = null; drawing.Clear(); }
        internal static void EndFrame() { shown.Clear(); shown.AddRange(drawing); answering = null; }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            drawing.Add("[" + text + "]");
            if (answering != null && answering == text) { answering = null; return true; }
            return false;
        }
        public static bool Button(Rect position, string text) { return Button(position, text, GUIStyle.none); }

        public static void Label(Rect position, string text, GUIStyle style) { drawing.Add(text); }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            drawing.Add("window: " + text);
            func(id);
            return clientRect;
        }

        /// <summary>
        /// Returns the position it was given, so nothing ever scrolls, whereas Unity returns where
        /// the user has scrolled to.
        /// </summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
        public static void EndScrollView() { }
    }

}
