// Stand-in for the rest of the Unity engine surface the game touches: immediate-mode GUI and gizmos (never
// drawn: the stand-in sends no OnGUI or OnDrawGizmos), Graphics, the profiler, the navigation agent, the
// social API (no sign-in service: authentication answers false) and the Android bridge (a Java class
// answers only where a stand-in for it is registered in UnityEngine.StandIn.JavaClasses).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIStyle
    {
        public GUIStyle()
        {
        }

        public GUIStyle(string styleName)
        {
        }

        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize;
        }

        public int fontSize { get; set; }
    }

    public sealed class GUISkin
    {
        public GUIStyle textField { get; } = new GUIStyle();
    }

    public static class GUI
    {
        public static GUISkin skin { get; } = new GUISkin();

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            // Always false, so no button press is ever reported; Unity's GUI.Button returns true
            // on the frame the button is clicked.
            return false;
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }

    public static class Graphics
    {
        /// <summary>
        /// Does nothing, so dest keeps whatever it held; Unity's Blit draws source into dest
        /// through the material's shader.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }
    }

    /// <summary>With no platform made active (Social.Active), there is no sign-in service: authentication and
    /// progress reports answer false.</summary>
    public static class Social
    {
        static readonly SocialPlatforms.ILocalUser noUser = new SocialPlatforms.LocalUser();

        public static SocialPlatforms.ISocialPlatform Active { get; set; }

        public static SocialPlatforms.ILocalUser localUser
        {
            get { return Active != null ? Active.localUser : noUser; }
        }

        public static void ShowAchievementsUI()
        {
            if (Active != null) Active.ShowAchievementsUI();
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (Active != null) Active.ReportProgress(achievementID, progress, callback);
            else if (callback != null) callback(false);
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        readonly StandIn.IJavaObject native;

        public AndroidJavaObject(string className, params object[] args)
        {
            Func<object[], StandIn.IJavaObject> make;
            if (StandIn.JavaClasses.Registered.TryGetValue(className, out make)) native = make(args);
        }

        internal AndroidJavaObject(StandIn.IJavaObject native)
        {
            this.native = native;
        }

        public void Call(string methodName, params object[] args)
        {
            if (native != null) native.Call(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return native == null ? default(T) : (T)native.Call(methodName, args);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject((StandIn.IJavaObject)null) : default(T);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Call<T>(methodName, args);
        }
    }
}

namespace UnityEngine.StandIn
{
    /// <summary>A stand-in for a Java object behind the Android bridge.</summary>
    public interface IJavaObject
    {
        object Call(string methodName, object[] args);
    }

    public static class JavaClasses
    {
        /// <summary>Makers of Java stand-ins by Java class name.</summary>
        public static readonly Dictionary<string, Func<object[], IJavaObject>> Registered = new Dictionary<string, Func<object[], IJavaObject>>();
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ShowAchievementsUI();
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
    }

    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    sealed class LocalUser : ILocalUser
    {
        public void Authenticate(Action<bool> callback)
        {
            callback(false);
        }

    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static void BeginSample(string name)
        {
        }

        public static void EndSample()
        {
        }

        public static long GetTotalReservedMemory()
        {
            // The reserved, allocated, heap and used-size queries here all report the managed heap
            // from GC.GetTotalMemory(false), and unused reserved memory is always 0; Unity's
            // Profiler reports the engine's own memory figures for each.
            return GC.GetTotalMemory(false);
        }

        public static long GetTotalAllocatedMemory()
        {
            return GC.GetTotalMemory(false);
        }

        public static long GetTotalUnusedReservedMemory()
        {
            return 0;
        }

        public static long GetMonoHeapSize()
        {
            return GC.GetTotalMemory(false);
        }

        public static long GetMonoUsedSize()
        {
            return GC.GetTotalMemory(false);
        }
    }
}

namespace UnityEngine.AI
{
    /// <summary>No navigation mesh: the agent walks straight to its destination at its speed.</summary>
    public class NavMeshAgent : MonoBehaviour
    {
        Vector3? destination;

        public float speed { get; set; } = 3.5f;
        public Vector3 velocity { get; set; }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            destination = null;
            velocity = Vector3.zero;
            return true;
        }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        void Update()
        {
            if (destination == null) return;
            Vector3 to = destination.Value - transform.position;
            float step = speed * Time.deltaTime;
            if (to.magnitude <= step)
            {
                transform.position = destination.Value;
                destination = null;
                velocity = Vector3.zero;
                return;
            }
            velocity = to.normalized * speed;
            transform.position += velocity * Time.deltaTime;
        }
    }
}

namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
    }
}
