// Stand-in for Unity's immediate-mode GUI (Unity is not available here): the host says which button is
// pressed in the next frame (GUI.PressButton); labels drawn in OnGUI are kept for the host to read.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIStyle { public string name = ""; }

    public class GUISkin : ScriptableObject
    {
        public GUIStyle box = new GUIStyle { name = "box" };
        public GUIStyle[] customStyles = { new GUIStyle() };
    }

    public static class GUI
    {
        static readonly HashSet<string> queued = new HashSet<string>();
        static readonly HashSet<string> pressed = new HashSet<string>();
        static GUISkin current;

        /// <summary>Text drawn by GUILayout.Label in the last frame.</summary>
        public static readonly List<string> Labels = new List<string>();

        /// <summary>The host's part: the button with this label is pressed in the next frame.</summary>
        public static void PressButton(string label) { queued.Add(label); }

        public static GUISkin skin
        {
            get { return current ?? (current = ScriptableObject.CreateInstance<GUISkin>()); }
            set { current = value; }
        }

        public static bool Button(Rect position, string text)
        {
            if (queued.Contains(text)) pressed.Add(text);
            return pressed.Contains(text);
        }

        internal static void EndFrame()
        {
            queued.ExceptWith(pressed);
            pressed.Clear();
        }

        internal static void BeginFrame() { Labels.Clear(); }
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect, GUIStyle style) { }
        public static void EndArea() { }
        public static void Label(string text) { GUI.Labels.Add(text); }
        public static void Label(string text, GUIStyle style) { GUI.Labels.Add(text); }
    }
}
