// Stand-in for UnityEngine.Input: the state the host and the tests set (Input.SetKey, SetMouseButton,
// mousePosition); GetKeyDown/GetMouseButtonUp hold only in the frame after the change.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Escape = 27, A = 97, B = 98, Mouse0 = 323 }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly List<KeyValuePair<KeyCode, bool>> changes = new List<KeyValuePair<KeyCode, bool>>();

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; set; }

        // Host/test API: presses (true) or releases (false) a key from the next frame on.
        public static void SetKey(KeyCode key, bool isDown) { changes.Add(new KeyValuePair<KeyCode, bool>(key, isDown)); }
        // Mouse button n is KeyCode.Mouse0 + n.
        public static void SetMouseButton(int button, bool isDown) { SetKey(KeyCode.Mouse0 + button, isDown); }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }

        internal static void NextFrame()
        {
            down.Clear();
            up.Clear();
            foreach (var c in changes)
            {
                if (c.Value && held.Add(c.Key)) down.Add(c.Key);
                else if (!c.Value && held.Remove(c.Key)) up.Add(c.Key);
            }
            changes.Clear();
        }

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            changes.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
