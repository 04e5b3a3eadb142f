// The engine stand-in's player loop: it plays the part of the Unity runtime that the game's scripts rely on.
// Life-cycle messages in Unity's order (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy),
// coroutines, destruction at the end of the frame, Instantiate as a deep copy, and scene loading
// from the builders that the start program registers. Time advances by a fixed step a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static class Engine
    {
        /// <summary>Game seconds a frame lasts.</summary>
        public const float FrameTime = 1f / 30f;

        /// <summary>What builds each scene's root objects, by scene name; set by the start program.</summary>
        public static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();

        /// <summary>Exceptions thrown by scripts: logged and counted, and play goes on, as in Unity.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        /// <summary>The names of the sounds played one-shot, oldest first (the start program shows them).</summary>
        public static readonly List<string> Heard = new List<string>();

        internal static bool CreatingAsset;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<KeyValuePair<string, AsyncOperation>> sceneQueue = new List<KeyValuePair<string, AsyncOperation>>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        static readonly List<Component> deferred = new List<Component>();
        static int deferDepth;
        static bool endOfFramePhase;

        /// <summary>Destroys every object and forgets all state, as a fresh start of the game.</summary>
        public static void Reset()
        {
            // An OnDestroy may ask for a singleton again and so make a new object: that one goes too.
            while (objects.Exists(g => !g.isDestroyed && g.transform.parent == null))
            {
                foreach (GameObject g in objects.ToArray())
                {
                    if (!g.isDestroyed && g.transform.parent == null) DestroyNow(g);
                }
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            sceneQueue.Clear();
            deferred.Clear();
            deferDepth = 0;
            Exceptions.Clear();
            Heard.Clear();
            Time.Reset();
            Input.Reset();
            Scene.Reset();
            Resources.Reset();
            Random.Reset();
            Application.QuitRequested = false;
        }

        // ---------------------------------------------------------------- frames

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            // Game time moves by the fixed FrameTime each frame, however long the scripts take,
            // where Unity follows real frame time. For example, Wait(1f) runs ceil(30 − 0.0001) =
            // 30 frames.
            Time.Advance(FrameTime);
            Input.BeginFrame();
            RunStarts();
            MouseMessages.Run();
            // Only Update, LateUpdate and the coroutines run in this loop: no FixedUpdate or OnGUI
            // is sent, while Unity calls FixedUpdate on its fixed timestep and OnGUI when drawing.
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && Runnable(mb)) Call(mb, "Update");
            }
            RunCoroutines(false);
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && Runnable(mb)) Call(mb, "LateUpdate");
            }
            RunCoroutines(true);
            RunDestroys();
            RunSceneLoads();
            Input.EndFrame();
        }

        /// <summary>Runs frames until the given game seconds have passed.</summary>
        public static void Wait(float seconds)
        {
            int frames = Mathf.CeilToInt(seconds / FrameTime - 0.0001f);
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>Runs frames until the condition holds, at most maxFrames; true when it held.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Step();
            }
            return condition();
        }

        /// <summary>The app goes to the background (true) or comes back (false): every running script hears
        /// OnApplicationPause, as on a device.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (Runnable(mb)) Send(mb, "OnApplicationPause", paused);
            }
        }

        static bool Runnable(MonoBehaviour mb)
        {
            return !mb.isDestroyed && mb.awoken && mb.enabledFlag && mb.go != null && mb.go.activeInHierarchy;
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started || !Runnable(mb)) continue;
                mb.started = true;
                Call(mb, "Start");
            }
        }

        // ---------------------------------------------------------------- objects

        internal static void Register(GameObject g)
        {
            objects.Add(g);
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject g in objects.ToArray())
            {
                if (!g.isDestroyed) yield return g;
            }
        }

        /// <summary>The root objects of a scene, in the order they were made.</summary>
        internal static List<GameObject> Roots(int sceneHandle)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject g in LiveObjects())
            {
                if (g.transform.parent == null && g.sceneHandle == sceneHandle) list.Add(g);
            }
            return list;
        }

        /// <summary>A hierarchy depth first, the root first; inactive parts are skipped unless asked for.</summary>
        internal static IEnumerable<GameObject> Walk(GameObject root, bool includeInactive)
        {
            if (root == null || (!includeInactive && !root.activeInHierarchy && !root.isAsset)) yield break;
            if (!includeInactive && root.isAsset && !root.activeSelf) yield break;
            yield return root;
            foreach (Transform child in root.transform.children.ToArray())
            {
                foreach (GameObject g in Walk(child.gameObject, includeInactive)) yield return g;
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (GameObject g in LiveObjects())
            {
                if (!includeInactive && !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g))
                {
                    yield return g;
                    continue;
                }
                foreach (Component c in g.components.ToArray())
                {
                    if (!c.isDestroyed && type.IsInstanceOfType(c)) yield return c;
                }
            }
        }

        // ---------------------------------------------------------------- life cycle

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || c.go.isAsset) return;
            behaviours.Add(mb);
            if (deferDepth > 0) deferred.Add(c);
            else Activate(mb);
        }

        static void Activate(MonoBehaviour mb)
        {
            if (mb.isDestroyed || !mb.go.activeInHierarchy) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabledFlag && !mb.enableSent && !mb.isDestroyed && mb.go.activeInHierarchy)
            {
                mb.enableSent = true;
                Call(mb, "OnEnable");
            }
        }

        static void BeginDefer()
        {
            deferDepth++;
        }

        static void EndDefer()
        {
            if (--deferDepth > 0) return;
            Component[] list = deferred.ToArray();
            deferred.Clear();
            foreach (Component c in list) Activate((MonoBehaviour)c);
        }

        internal static void SetActive(GameObject g, bool value)
        {
            bool wasActive = g.activeInHierarchy;
            g.active = value;
            HierarchyActiveChanged(g, wasActive);
        }

        internal static void HierarchyActiveChanged(GameObject g, bool wasActive)
        {
            bool now = g.activeInHierarchy;
            if (wasActive == now) return;
            if (now)
            {
                foreach (GameObject x in Walk(g, false))
                {
                    foreach (Component c in x.components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb == null || !behaviours.Contains(mb)) continue;
                        if (deferDepth > 0) deferred.Add(mb);
                        else Activate(mb);
                    }
                }
                return;
            }
            foreach (GameObject x in Walk(g, true))
            {
                foreach (Component c in x.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null) continue;
                    StopCoroutines(mb, co => true);
                    if (!mb.enableSent) continue;
                    mb.enableSent = false;
                    Call(mb, "OnDisable");
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.isDestroyed || mb.go == null || !mb.go.activeInHierarchy || !behaviours.Contains(mb)) return;
            if (b.enabledFlag)
            {
                Activate(mb);
            }
            else if (mb.enableSent)
            {
                mb.enableSent = false;
                Call(mb, "OnDisable");
            }
        }

        // ---------------------------------------------------------------- destruction

        internal static void Destroy(Object obj, float delay)
        {
            if (ReferenceEquals(obj, null)) return;
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, delay > 0f ? Time.time + delay : -1f));
        }

        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> entry in destroyQueue.ToArray())
            {
                if (entry.Value > Time.time + 0.0001f) continue;
                destroyQueue.Remove(entry);
                DestroyNow(entry.Key);
            }
            behaviours.RemoveAll(mb => mb.isDestroyed);
            objects.RemoveAll(g => g.isDestroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.isDestroyed) return;
            GameObject g = obj as GameObject;
            if (g != null)
            {
                List<GameObject> all = new List<GameObject>(Walk(g, true));
                foreach (GameObject x in all)
                {
                    foreach (Component c in x.components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null && mb.enableSent)
                        {
                            mb.enableSent = false;
                            Call(mb, "OnDisable");
                        }
                    }
                }
                foreach (GameObject x in all)
                {
                    foreach (Component c in x.components.ToArray()) DestroyComponent(c);
                    x.isDestroyed = true;
                }
                Transform parent = g.transform.parentTransform;
                if (parent != null) parent.children.Remove(g.transform);
                return;
            }
            Component comp = obj as Component;
            if (comp != null)
            {
                // A Transform is left as it is, without any message; Unity refuses to destroy it
                // too, but logs an error.
                if (comp is Transform) return;
                MonoBehaviour mb = comp as MonoBehaviour;
                if (mb != null && mb.enableSent)
                {
                    mb.enableSent = false;
                    Call(mb, "OnDisable");
                }
                DestroyComponent(comp);
                if (comp.go != null) comp.go.components.Remove(comp);
                return;
            }
            obj.isDestroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                StopCoroutines(mb, co => true);
                if (mb.awoken) Call(mb, "OnDestroy");
            }
            c.isDestroyed = true;
        }

        // ---------------------------------------------------------------- messages

        /// <summary>A method of the component's own class (any visibility) by name, with the given number of parameters.</summary>
        public static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            string key = type.FullName + "." + name + "/" + parameters;
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null) break;
            }
            methodCache[key] = found;
            return found;
        }

        static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return;
            object result = Invoke(mb, m, null);
            IEnumerator routine = result as IEnumerator;
            if (routine != null) StartCoroutine(mb, routine, name);
        }

        /// <summary>Sends a message to one component: a method by name with no parameter or with one.</summary>
        internal static bool Send(Component c, string name, object value)
        {
            MethodInfo m = FindMethod(c.GetType(), name, 1);
            if (m != null)
            {
                object result = Invoke(c, m, new[] { value });
                if (result is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)result, name);
                return true;
            }
            m = FindMethod(c.GetType(), name, 0);
            if (m == null) return false;
            object r = Invoke(c, m, null);
            if (r is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)r, name);
            return true;
        }

        internal static IEnumerator CallForRoutine(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = value != null ? FindMethod(mb.GetType(), name, 1) : null;
            object result = m != null ? Invoke(mb, m, new[] { value }) : null;
            if (m == null)
            {
                m = FindMethod(mb.GetType(), name, 0) ?? FindMethod(mb.GetType(), name, 1);
                if (m == null)
                {
                    Debug.LogError("Coroutine '" + name + "' couldn't be started!");
                    return null;
                }
                result = Invoke(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
            return result as IEnumerator;
        }

        static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
                return null;
            }
        }

        /// <summary>Logs a script's exception and counts it; play goes on.</summary>
        public static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (owner.go == null || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine, name);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner == owner && !c.done && which(c))
                {
                    c.done = true;
                    coroutines.Remove(c);
                }
            }
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    moved = false;
                    c.stack.Clear();
                    c.stack.Push(top);
                }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        c.done = true;
                        coroutines.Remove(c);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                IEnumerator nested = y as IEnumerator;
                if (nested != null && !(y is CustomYieldInstruction))
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitingOn = y;
                c.yieldFrame = Time.frameCount;
                c.yieldedAtEnd = endOfFramePhase;
                WaitForSeconds w = y as WaitForSeconds;
                if (w != null) c.resumeAt = Time.time + w.m_Seconds;
                return;
            }
        }

        static bool Ready(Coroutine c, bool endPhase)
        {
            object y = c.waitingOn;
            bool laterFrame = Time.frameCount > c.yieldFrame;
            if (y is WaitForEndOfFrame) return endPhase && (laterFrame || !c.yieldedAtEnd);
            if (endPhase || !laterFrame) return false;
            if (y is WaitForSeconds) return Time.time + 0.0001f >= c.resumeAt;
            CustomYieldInstruction custom = y as CustomYieldInstruction;
            if (custom != null) return !custom.keepWaiting;
            Coroutine other = y as Coroutine;
            if (other != null) return other.done;
            AsyncOperation op = y as AsyncOperation;
            if (op != null) return op.isDone;
            return true;
        }

        static void RunCoroutines(bool endPhase)
        {
            endOfFramePhase = endPhase;
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.isDestroyed || !c.owner.go.activeInHierarchy)
                {
                    c.done = true;
                    coroutines.Remove(c);
                    continue;
                }
                if (Ready(c, endPhase)) Advance(c);
            }
            endOfFramePhase = false;
        }

        // ---------------------------------------------------------------- scenes

        internal static AsyncOperation RequestSceneLoad(string name)
        {
            AsyncOperation op = new AsyncOperation();
            sceneQueue.Add(new KeyValuePair<string, AsyncOperation>(name, op));
            return op;
        }

        static void RunSceneLoads()
        {
            while (sceneQueue.Count > 0)
            {
                KeyValuePair<string, AsyncOperation> entry = sceneQueue[0];
                sceneQueue.RemoveAt(0);
                LoadScene(entry.Key);
                // The operation finishes at the end of the frame that asked for it; Unity's
                // asynchronous scene loads complete on a later frame.
                entry.Value.Finish();
            }
        }

        /// <summary>Replaces the open scene by the named one at once: the old scene's objects go (not those
        /// kept by DontDestroyOnLoad), the builder makes the new scene's root objects, then they wake.</summary>
        public static void LoadScene(string name)
        {
            Action builder;
            if (!SceneBuilders.TryGetValue(name, out builder))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject g in LiveObjects())
            {
                if (g.transform.parent == null && g.sceneHandle != Scene.DontDestroyOnLoadHandle) DestroyNow(g);
            }
            foreach (KeyValuePair<Object, float> entry in destroyQueue.ToArray())
            {
                if (entry.Key.isDestroyed) destroyQueue.Remove(entry);
            }
            RunDestroysOfDestroyed();
            Scene.Open(name);
            Time.LevelLoaded();
            BeginDefer();
            try
            {
                builder();
            }
            catch (Exception e)
            {
                Report(e);
            }
            EndDefer();
        }

        static void RunDestroysOfDestroyed()
        {
            behaviours.RemoveAll(mb => mb.isDestroyed);
            objects.RemoveAll(g => g.isDestroyed);
        }

        // ---------------------------------------------------------------- Instantiate

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return original.CloneAsset();
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            bool wasCreatingAsset = CreatingAsset;
            CreatingAsset = false;
            BeginDefer();
            GameObject copy;
            try
            {
                copy = CopyTree(source, map, pairs);
                copy.name = source.name + "(Clone)";
                foreach (KeyValuePair<Component, Component> pair in pairs) CopyFields(pair.Key, pair.Value, map);
                if (parent != null) copy.transform.SetParent(parent, worldSpace && position == null);
                if (position != null)
                {
                    copy.transform.position = position.Value;
                    copy.transform.rotation = rotation.Value;
                }
                if (parent == null) copy.sceneHandle = Scene.ActiveHandle;
            }
            finally
            {
                CreatingAsset = wasCreatingAsset;
                EndDefer();
            }
            return original is GameObject ? copy : (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject dst = new GameObject(src.name);
            dst.active = src.active;
            dst.layer = src.layer;
            dst.tag = src.tag;
            map[src] = dst;
            if (src.transform is RectTransform) dst.AddComponent<RectTransform>();
            map[src.transform] = dst.transform;
            pairs.Add(new KeyValuePair<Component, Component>(src.transform, dst.transform));
            foreach (Component c in src.components)
            {
                if (c is Transform || c.isDestroyed) continue;
                Component d = (Component)Activator.CreateInstance(c.GetType(), true);
                d.go = dst;
                dst.components.Add(d);
                map[c] = d;
                pairs.Add(new KeyValuePair<Component, Component>(c, d));
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map, pairs);
                childCopy.transform.parentTransform = dst.transform;
                dst.transform.children.Add(childCopy.transform);
            }
            foreach (Component c in dst.components)
            {
                if (!(c is Transform)) ComponentAdded(c);
            }
            return dst;
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            if (src is Transform)
            {
                Transform s = (Transform)src, d = (Transform)dst;
                d.localPosition = s.localPosition;
                d.localRotation = s.localRotation;
                d.localScale = s.localScale;
                RectTransform rs = s as RectTransform, rd = d as RectTransform;
                if (rs != null)
                {
                    rd.sizeDelta = rs.sizeDelta;
                    rd.pivot = rs.pivot;
                }
                return;
            }
            Behaviour sb = src as Behaviour;
            if (sb != null) ((Behaviour)dst).enabledFlag = sb.enabledFlag;
            bool engineType = false;
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                engineType = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engineType && !Serialized(f)) continue;
                    object value = f.GetValue(src);
                    if (value is Delegate || (!engineType && !SerializedValue(value))) continue;
                    f.SetValue(dst, MapValue(value, map, engineType));
                }
            }
        }

        /// <summary>Whether Unity would save the field with the object: public or [SerializeField], not readonly or [NonSerialized].</summary>
        public static bool Serialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsStatic || f.IsNotSerialized) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        static bool SerializedValue(object value)
        {
            if (value == null || value is Object || value is string || value is Array) return true;
            Type type = value.GetType();
            return type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false)
                || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>));
        }

        static object MapValue(object value, Dictionary<object, object> map, bool engineType)
        {
            if (value == null) return null;
            object mapped;
            if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType) return value;
            // A UnityEvent field gets a new, empty event, so no listener carries over to the copy;
            // Unity's Instantiate copies the persistent listeners that are saved with the object.
            if (value is Events.UnityEventBase) return Activator.CreateInstance(type, true);
            if (value is Array)
            {
                Array a = (Array)((Array)value).Clone();
                for (int i = 0; i < a.Length; i++) a.SetValue(MapValue(a.GetValue(i), map, engineType), i);
                return a;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) list.Add(MapValue(item, map, engineType));
                return list;
            }
            if (engineType || type.IsDefined(typeof(SerializableAttribute), false))
            {
                // The same plain object reached from two fields maps to one shared copy, so the
                // shared reference is kept. Unity's serializer copies [Serializable] class fields
                // by value, which turns such a shared instance into two separate copies.
                if (map.TryGetValue(value, out mapped)) return mapped;
                MethodInfo clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
                object copy = clone.Invoke(value, null);
                map[value] = copy;
                if (!engineType)
                {
                    for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    {
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            f.SetValue(copy, MapValue(f.GetValue(value), map, false));
                        }
                    }
                }
                return copy;
            }
            return value;
        }
    }
}
