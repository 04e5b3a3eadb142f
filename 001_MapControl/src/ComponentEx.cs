using UnityEngine;

/// <summary>
/// FindChild on any component (ex.FindChild covers Transform only).
/// </summary>
public static class ComponentEx
{
    public static T FindChild<T>(this Component c, string childName) where T : Component
    {
        return Helper.FindChild<T>(c, childName);
    }
}
