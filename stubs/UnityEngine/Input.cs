// Stand-in for the Unity engine's Input: the start program feeds a pointer (mouse, and a touch on a mobile
// platform) and keys through UnityEngine.StandIn.InputFeed; each change shows on the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Q = 113,
        T = 116,
        LeftAlt = 308,
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4,
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public static class Input
    {
        // What the feed asked for, applied at the start of the next frame.
        static readonly List<KeyValuePair<TouchPhase, Vector2>> pendingPointer = new List<KeyValuePair<TouchPhase, Vector2>>();
        static readonly List<KeyCode> pendingKeys = new List<KeyCode>();

        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        static bool pointerHeld;
        static bool pointerDown;
        static bool pointerUp;
        static Vector2 pointerPos;
        static Vector2 pointerDelta;
        static TouchPhase phase;

        public static Vector3 mousePosition
        {
            get { return pointerPos; }
        }

        public static bool GetMouseButtonDown(int button)
        {
            // In this stub only button 0 can ever read as pressed, and any other button always
            // gives false, whereas Unity also reports the right and middle mouse buttons.
            return button == 0 && pointerDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && pointerUp;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && pointerHeld;
        }

        /// <summary>One finger on a mobile platform while it is down (and on the frame it lifts).</summary>
        public static int touchCount
        {
            get { return Application.isMobilePlatform && (pointerHeld || pointerUp) ? 1 : 0; }
        }

        public static Touch GetTouch(int index)
        {
            if (index >= touchCount) throw new System.ArgumentException("Index out of bounds.");
            // The tap count here is always 1, whereas Unity counts quick successive taps at the
            // same spot.
            return new Touch { fingerId = 0, position = pointerPos, deltaPosition = pointerDelta, phase = phase, tapCount = 1 };
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static bool GetKey(KeyCode key)
        {
            return keysDown.Contains(key) || keysHeld.Contains(key);
        }

        internal static void Feed(TouchPhase p, Vector2 position)
        {
            pendingPointer.Add(new KeyValuePair<TouchPhase, Vector2>(p, position));
        }

        internal static void FeedKey(KeyCode key)
        {
            pendingKeys.Add(key);
        }

        internal static void HoldKey(KeyCode key, bool down)
        {
            if (down) keysHeld.Add(key);
            else keysHeld.Remove(key);
        }

        internal static void BeginFrame()
        {
            keysDown.UnionWith(pendingKeys);
            pendingKeys.Clear();
            if (pendingPointer.Count == 0)
            {
                if (pointerHeld) phase = TouchPhase.Stationary;
                pointerDelta = Vector2.zero;
                return;
            }
            KeyValuePair<TouchPhase, Vector2> e = pendingPointer[0];
            pendingPointer.RemoveAt(0);
            pointerDelta = pointerHeld ? e.Value - pointerPos : Vector2.zero;
            pointerPos = e.Value;
            phase = e.Key;
            pointerDown = e.Key == TouchPhase.Began;
            pointerUp = e.Key == TouchPhase.Ended;
            pointerHeld = e.Key == TouchPhase.Began || e.Key == TouchPhase.Moved;
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            pointerDown = false;
            pointerUp = false;
        }

        internal static void Reset()
        {
            pendingPointer.Clear();
            pendingKeys.Clear();
            EndFrame();
            keysHeld.Clear();
            pointerHeld = false;
        }
    }
}
