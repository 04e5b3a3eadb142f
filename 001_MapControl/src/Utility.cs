/*
 * Reflection helpers that resolve a type from its name and create either a plain object or a
 * component on a new GameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Base;
using UnityEngine;

public class Utility 
{
    public static Type StringToType(string typeName)
    {
        return Type.GetType(typeName);
    }

    /// <summary>
    /// A new, empty Dictionary&lt;string, object&gt; on every get.
    /// </summary>
    public static IDictionary NewDictionary
    {
        get { return new Dictionary<string, object>(); }
    }

    public static T StringToInstance<T>(string typeName) where T : Base.Object
    {
        // The as-cast yields null when the created object is not a T.
        return Activator.CreateInstance(StringToType(typeName)) as T;
    }

    public static T StringToComponent<T>(string typeName) where T : MonoBehaviour
    {
        // Creates a GameObject named after typeName and adds the component of that type to it.
        return new GameObject(typeName).AddComponent(StringToType(typeName)) as T;
    }
}
