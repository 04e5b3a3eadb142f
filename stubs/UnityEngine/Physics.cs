// Stand-in for the Unity engine's box collider and the mouse messages sent to colliders: the main camera's
// ray through the pointer hits the nearest shown box; when the pointer is released, OnMouseUp goes to the
// collider's object it went down on, and OnMouseUpAsButton too if it is released on that collider.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>How far along the ray the box lies (the box kept square to the world axes, scaled with
        /// its object), or -1 when the ray misses it.</summary>
        internal float Hit(Vector3 origin, Vector3 dir)
        {
            Vector3 c = transform.position + Vector3.Scale(center, transform.lossyScale);
            Vector3 half = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            float[] os = { origin.x, origin.y, origin.z }, ds = { dir.x, dir.y, dir.z }, cs = { c.x, c.y, c.z }, hs = { half.x, half.y, half.z };
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = os[axis], d = ds[axis], lo = cs[axis] - Mathf.Abs(hs[axis]), hi = cs[axis] + Mathf.Abs(hs[axis]);
                if (Mathf.Abs(d) < 1e-6f)
                {
                    if (o < lo || o > hi) return -1f;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            return near <= far && far >= 0f ? Mathf.Max(near, 0f) : -1f;
        }
    }
}

namespace UnityEngine.StandIn
{
    internal static class MouseMessages
    {
        static Collider pressed;

        /// <summary>Run each frame once the input is read, before the scripts' Update.</summary>
        internal static void Run()
        {
            if (Input.GetMouseButtonDown(0)) pressed = ColliderAt(Input.mousePosition);
            if (!Input.GetMouseButtonUp(0)) return;
            Collider hit = ColliderAt(Input.mousePosition);
            if (pressed != null) pressed.gameObject.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
            if (hit != null && hit == pressed) hit.gameObject.SendMessage("OnMouseUpAsButton", null, SendMessageOptions.DontRequireReceiver);
            pressed = null;
        }

        static Collider ColliderAt(Vector3 screenPos)
        {
            Camera camera = Camera.main;
            if (camera == null) return null;
            Vector3 origin = camera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0f));
            Vector3 dir = camera.transform.rotation * new Vector3(0f, 0f, 1f);
            Collider nearest = null;
            float best = float.PositiveInfinity;
            foreach (Object o in Engine.FindObjects(typeof(BoxCollider), false))
            {
                BoxCollider box = (BoxCollider)o;
                if (!box.enabled) continue;
                float t = box.Hit(origin, dir);
                if (t >= 0f && t < best)
                {
                    best = t;
                    nearest = box;
                }
            }
            return nearest;
        }
    }
}
