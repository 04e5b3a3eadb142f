// The start program's side of the engine stand-in's UI: what a tap on a UI element would do.
using UnityEngine.UI;

namespace UnityEngine.StandIn
{
    public static class UIInput
    {
        /// <summary>The topmost shown graphic that takes touches at a screen point. A canvas stands for the
        /// whole screen, its position at the screen's centre; a graphic covers its size around its position.</summary>
        public static Graphic GraphicAt(Vector2 screenPos)
        {
            Graphic top = null;
            foreach (Object o in Engine.FindObjects(typeof(Canvas), false))
            {
                Canvas canvas = (Canvas)o;
                if (canvas.transform.parent != null && canvas.transform.parent.GetComponentInParent<Canvas>() != null) continue;
                Vector3 origin = canvas.transform.position;
                foreach (Graphic g in canvas.GetComponentsInChildren<Graphic>())
                {
                    RectTransform rt = g.rectTransform;
                    if (!g.enabled || !g.raycastTarget || rt == null) continue;
                    Vector3 offset = g.transform.position - origin;
                    Vector2 size = Vector2.Scale(rt.sizeDelta, g.transform.lossyScale);
                    Rect r = new Rect(Screen.width / 2f + offset.x - size.x * rt.pivot.x, Screen.height / 2f + offset.y - size.y * rt.pivot.y, size.x, size.y);
                    if (r.Contains(screenPos)) top = g;
                }
            }
            return top;
        }
    }
}
