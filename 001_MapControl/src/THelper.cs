using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Helpers of the map objects and map controls.
/// </summary>
public static class THelper
{
    public static List<T> GetAllComponents<T>(GameObject go) where T : Component
    {
        return Helper.GetAllComponents<T>(go);
    }

    /// <summary>
    /// Whether the touch, or else the mouse, is over a UI object.
    /// </summary>
    public static bool IsPointerOverGameObject()
    {
        EventSystem eventSystem = EventSystem.current;
        if (eventSystem == null)
            return false;

        if (Input.touchCount > 0)
        {
            return eventSystem.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
        }
        return eventSystem.IsPointerOverGameObject();
    }

    public static bool IsContains(Rect rect, Vector2 point)
    {
        return rect.Contains(point);
    }
}
