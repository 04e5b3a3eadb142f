// The engine stand-in's prefabs and inspector values: with no scene or prefab files, a prefab is a blank
// GameObject named after its path that carries the MonoBehaviour of that name where one exists, and the
// inspector references its code reads (fields holding a Component, GameObject or asset) are blank
// placeholders of their types. The start program fills scene objects the same way.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    public static class Prefabs
    {
        static readonly Dictionary<string, Type> scripts = new Dictionary<string, Type>();

        /// <summary>What a prefab holds beyond the placeholders, as its prefab file would: by Resources path,
        /// by the name of the script it carries, or for every prefab of a folder ("Folder/*"). The start
        /// program fills it.</summary>
        public static readonly Dictionary<string, Action<GameObject>> Builders = new Dictionary<string, Action<GameObject>>();

        /// <summary>The MonoBehaviour class of that name in the loaded game code, or null.</summary>
        public static Type FindScript(string name)
        {
            Type found;
            if (scripts.TryGetValue(name, out found)) return found;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t != null && t.Name == name && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition)
                    {
                        found = t;
                        break;
                    }
                }
                if (found != null) break;
            }
            scripts[name] = found;
            return found;
        }

        /// <summary>A prefab asset: it never runs, Instantiate makes the live copy.</summary>
        public static GameObject Make(string path)
        {
            string name = path.Replace('\\', '/');
            name = name.Substring(name.LastIndexOf('/') + 1);
            bool was = Engine.CreatingAsset;
            Engine.CreatingAsset = true;
            try
            {
                GameObject go = new GameObject(name, typeof(RectTransform));
                Type script = FindScript(name);
                if (script != null) Fill(go.AddComponent(script));
                Action<GameObject> build;
                string key = path.Replace('\\', '/');
                if (Builders.TryGetValue(key, out build) || Builders.TryGetValue(name, out build)
                    || Builders.TryGetValue(key.Substring(0, key.Length - name.Length) + "*", out build)) build(go);
                return go;
            }
            finally
            {
                Engine.CreatingAsset = was;
            }
        }

        /// <summary>A blank asset of an art type, named as given.</summary>
        public static Object Placeholder(Type type, string name)
        {
            Object o;
            if (type == typeof(Sprite)) o = Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
            else if (type == typeof(Material)) o = new Material(Shader.Find("Standard"));
            else if (type == typeof(Texture)) o = new Texture2D(1, 1);
            else o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        /// <summary>Gives each empty inspector field of a script a blank placeholder of its type, as a scene
        /// or prefab file would hold a reference there: components and objects as children named after the
        /// field, art as placeholders, lists empty, strings "".</summary>
        public static void Fill(Component script)
        {
            Fill(script, new HashSet<Type>());
        }

        static void Fill(Component script, HashSet<Type> open)
        {
            if (!open.Add(script.GetType())) return;
            for (Type t = script.GetType(); t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Engine.Serialized(f)) continue;
                    object value = f.GetValue(script);
                    if (value is Object ? (Object)value != null : value != null) continue;
                    object made = Make(f.FieldType, f.Name, script.transform, open);
                    if (made != null) f.SetValue(script, made);
                }
            }
            open.Remove(script.GetType());
        }

        static object Make(Type type, string name, Transform parent, HashSet<Type> open)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract || open.Contains(type)) return null;
                GameObject child = new GameObject(name, typeof(RectTransform));
                child.transform.SetParent(parent, false);
                if (type == typeof(GameObject)) return child;
                if (typeof(Transform).IsAssignableFrom(type)) return child.transform;
                Component c = child.AddComponent(type);
                if (c is MonoBehaviour && type.Assembly != typeof(Engine).Assembly) Fill(c, open);
                return c;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return type.IsAbstract || type == typeof(TextAsset) ? null : Placeholder(type, name);
            }
            if (!type.IsValueType && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                return Activator.CreateInstance(type);
            }
            return null;
        }
    }
}
