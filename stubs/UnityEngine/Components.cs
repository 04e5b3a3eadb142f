// Stand-in for the Unity engine's built-in components other than UI: rendering, animation, audio,
// physics shapes, the camera and the canvas. They hold the values set on them; the camera does the real
// screen/world arithmetic of an orthographic camera.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
        public Material sharedMaterial
        {
            // This is the same field as material and has no tie to sharedMaterials; in Unity,
            // reading material gives the renderer its own copy, and sharedMaterial is the first of
            // sharedMaterials.
            get { return material; }
            set { material = value; }
        }
        public Material[] sharedMaterials { get; set; } = new Material[0];
        public bool receiveShadows { get; set; }
        public Rendering.LightProbeUsage lightProbeUsage { get; set; }
        public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh
        {
            // This is the same Mesh object as sharedMesh, where Unity's mesh getter gives the
            // filter its own copy.
            get { return sharedMesh; }
            set { sharedMesh = value; }
        }
    }

    public enum MeshTopology
    {
        Triangles = 0,
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class Mesh : Object
    {
        readonly List<int[]> subMeshes = new List<int[]>();

        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];

        public int subMeshCount
        {
            get { return subMeshes.Count; }
            set
            {
                while (subMeshes.Count < value) subMeshes.Add(new int[0]);
                if (subMeshes.Count > value) subMeshes.RemoveRange(value, subMeshes.Count - value);
            }
        }

        public int[] GetTriangles(int submesh)
        {
            // This returns the stored array itself, where Unity returns a copy, so changing an
            // element here changes the mesh.
            return subMeshes[submesh];
        }

        public void SetVertices(List<Vector3> inVertices)
        {
            vertices = inVertices.ToArray();
        }

        public void SetUVs(int channel, List<Vector2> uvs)
        {
            // Other channels are ignored, where Unity keeps them.
            if (channel == 0) uv = uvs.ToArray();
        }

        public void SetIndices(int[] indices, MeshTopology topology, int submesh)
        {
            if (subMeshCount <= submesh) subMeshCount = submesh + 1;
            subMeshes[submesh] = indices;
        }

        /// <summary>
        /// Empty: the mesh stays readable, where Unity with true frees the data the script could
        /// read.
        /// </summary>
        public void UploadMeshData(bool markNoLongerReadable)
        {
        }

        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes)
        {
            // mergeSubMeshes is ignored, so each part keeps its own sub-mesh; Unity with true, its
            // default for the one-argument form, merges them into one.
            CombineMeshes(combine);
        }

        /// <summary>One sub-mesh a part, the vertices moved by each part's matrix.</summary>
        public void CombineMeshes(CombineInstance[] combine)
        {
            List<Vector3> verts = new List<Vector3>();
            List<Vector2> uvs = new List<Vector2>();
            subMeshes.Clear();
            foreach (CombineInstance c in combine)
            {
                int offset = verts.Count;
                foreach (Vector3 v in c.mesh.vertices) verts.Add(c.transform.MultiplyPoint(v));
                uvs.AddRange(c.mesh.uv);
                int[] tris = c.mesh.subMeshCount > c.subMeshIndex ? c.mesh.GetTriangles(c.subMeshIndex) : new int[0];
                subMeshes.Add(Array.ConvertAll(tris, i => i + offset));
            }
            vertices = verts.ToArray();
            uv = uvs.ToArray();
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public class ParticleSystem : Component
    {
        public Color startColor { get; set; } = Color.white;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        /// <summary>Nothing is played: the sound's name is kept where the start program shows what was heard.</summary>
        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null) StandIn.Engine.Heard.Add(oneShot.name);
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        internal float elapsed;

        public bool IsName(string name)
        {
            return stateName == name || (stateName != null && stateName.EndsWith("." + name));
        }

        /// <summary>Each state is taken to last one second.</summary>
        public float normalizedTime
        {
            get { return elapsed; }
        }
    }

    /// <summary>What the stand-in knows of an animator controller: the state each trigger leads to (a
    /// prefab builder fills it).</summary>
    public class RuntimeAnimatorController : Object
    {
        public readonly Dictionary<string, string> TriggerStates = new Dictionary<string, string>();
    }

    /// <summary>The state is what Play or CrossFade named last, or what the controller leads a trigger to,
    /// and it has run for the game time since; other parameters are only held.</summary>
    public class Animator : Behaviour
    {
        string state;
        float startedAt;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public static int StringToHash(string name)
        {
            return name.GetHashCode();
        }

        public void Play(string stateName)
        {
            Play(stateName, -1, 0f);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            startedAt = Time.time - normalizedTime;
        }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            // Played by hash, the state's name is the hash as decimal text, so IsName with the
            // state's own name is false, unlike Unity.
            Play(stateNameHash.ToString(), layer, normalizedTime);
        }

        public void CrossFade(string stateName, float transitionDuration)
        {
            // This switches at once and ignores the transition time.
            Play(stateName);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { stateName = state, elapsed = (Time.time - startedAt) * speed };
        }

        public void SetTrigger(string name)
        {
            parameters[name] = true;
            string next;
            if (runtimeAnimatorController != null && runtimeAnimatorController.TriggerStates.TryGetValue(name, out next)) Play(next);
        }

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            parameters[name] = value;
        }

        public void SetInteger(int id, int value)
        {
            parameters[id.ToString()] = value;
        }

    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        public bool Play()
        {
            isPlaying = true;
            return true;
        }

        public void CrossFade(string animation, float fadeLength)
        {
            isPlaying = true;
        }
    }


    public sealed class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
        public Camera worldCamera { get; set; }
    }

    /// <summary>An orthographic camera: world units per screen pixel follow from orthographicSize (half the
    /// view's height) and the screen's height; the screen's x and y run along the camera's right and up
    /// (a camera turned to look down sees the world's x and z).</summary>
    public sealed class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public Color backgroundColor { get; set; }

        public float aspect
        {
            get { return Screen.width / (float)Screen.height; }
        }

        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Object o in StandIn.Engine.FindObjects(typeof(Camera), false))
                {
                    Camera c = (Camera)o;
                    if (c.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                // With no camera tagged MainCamera this gives the first camera found, where Unity
                // gives null.
                return first;
            }
        }

        float UnitsPerPixel
        {
            get { return 2f * orthographicSize / Screen.height; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Quaternion r = transform.rotation;
            float k = UnitsPerPixel;
            return transform.position + r * new Vector3((p.x - Screen.width / 2f) * k, (p.y - Screen.height / 2f) * k, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float k = UnitsPerPixel;
            return new Vector3(d.x / k + Screen.width / 2f, d.y / k + Screen.height / 2f, d.z);
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }
    }

    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Live2D" };

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(names, layerName);
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum LightProbeUsage
    {
        Off = 0,
        BlendProbes = 1,
    }

    public enum ReflectionProbeUsage
    {
        Off = 0,
        BlendProbes = 1,
    }
}
