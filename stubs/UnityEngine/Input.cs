// Stand-in for UnityEngine.Input (Unity is not available here): the host says which key is down in the
// next frame (Input.PressKey); GetKeyDown and GetKey see it that frame and GetKeyUp the frame after.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27, A = 97, RightShift = 303 }

    public static class Input
    {
        static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

        /// <summary>The host's part: that key is pressed in the next frame.</summary>
        public static void PressKey(KeyCode key) { queued.Add(key); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKey(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool anyKey { get { return down.Count > 0; } }
        public static int touchCount { get { return 0; } }

        internal static void BeginFrame()
        {
            up.Clear();
            up.UnionWith(down);
            down.Clear();
            down.UnionWith(queued);
            queued.Clear();
        }

        internal static void Reset() { queued.Clear(); down.Clear(); up.Clear(); }
    }
}
