// Stand-in for the game engine's Input, Touch and KeyCode (UnityEngine): keys and touches fed by the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static readonly List<KeyValuePair<KeyCode, bool>> queued = new List<KeyValuePair<KeyCode, bool>>();
        private static readonly List<Touch> touchQueue = new List<Touch>();
        private static readonly List<Touch> touches = new List<Touch>();

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains(key);
        }

        // A phone has no mouse: its button is never pressed.
        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }

        public static int touchCount
        {
            get { return touches.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        internal static void Press(KeyCode key)
        {
            queued.Add(new KeyValuePair<KeyCode, bool>(key, true));
        }

        internal static void Release(KeyCode key)
        {
            queued.Add(new KeyValuePair<KeyCode, bool>(key, false));
        }

        // One finger in the middle of the screen: it begins, moves by dy, and ends, a frame each.
        internal static void Swipe(float dy)
        {
            Vector2 start = new Vector2(Screen.width / 2f, Screen.height / 2f);
            Vector2 end = start + new Vector2(0f, dy);
            touchQueue.Add(new Touch { phase = TouchPhase.Began, position = start });
            touchQueue.Add(new Touch { phase = TouchPhase.Moved, position = end, deltaPosition = new Vector2(0f, dy) });
            touchQueue.Add(new Touch { phase = TouchPhase.Ended, position = end });
        }

        // A key pressed and released between two frames is still down in one frame and up in the next.
        internal static void BeginFrame()
        {
            HashSet<KeyCode> changed = new HashSet<KeyCode>();
            foreach (KeyValuePair<KeyCode, bool> entry in queued.ToArray())
            {
                if (!changed.Add(entry.Key))
                {
                    break;
                }
                queued.Remove(entry);
                if (entry.Value && held.Add(entry.Key))
                {
                    down.Add(entry.Key);
                }
                else if (!entry.Value && held.Remove(entry.Key))
                {
                    up.Add(entry.Key);
                }
            }
            touches.Clear();
            if (touchQueue.Count > 0)
            {
                touches.Add(touchQueue[0]);
                touchQueue.RemoveAt(0);
            }
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            queued.Clear();
            touchQueue.Clear();
            touches.Clear();
        }
    }

    /// <summary>
    /// Holds only position, delta and phase, while Unity's Touch also carries a finger id, tap
    /// count, delta time and more.
    /// </summary>
    public struct Touch
    {
        public Vector2 position { get; set; }

        public Vector2 deltaPosition { get; set; }

        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }
}
