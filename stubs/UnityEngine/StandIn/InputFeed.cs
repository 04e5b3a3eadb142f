// The start program's side of the engine stand-in's Input: each call is seen by the game on the next frame.
namespace UnityEngine.StandIn
{
    public static class InputFeed
    {
        public static void Touch(Vector2 screenPos)
        {
            Input.Feed(TouchPhase.Began, screenPos);
        }

        public static void Drag(Vector2 screenPos)
        {
            Input.Feed(TouchPhase.Moved, screenPos);
        }

        public static void Release(Vector2 screenPos)
        {
            Input.Feed(TouchPhase.Ended, screenPos);
        }

        /// <summary>A key pressed for one frame.</summary>
        public static void Key(KeyCode key)
        {
            Input.FeedKey(key);
        }

        /// <summary>A key held down from now on (down), or let go.</summary>
        public static void Hold(KeyCode key, bool down)
        {
            Input.HoldKey(key, down);
        }
    }
}
