/*
 * Builds a mesh from this object's children: each child with a MapMaskObj becomes one vertex,
 * placed at its offset from this object, with its Alpha written to both UV coordinates. Triangles
 * come from TrianglesList, where each referenced MapMaskObj is turned into its child index, three
 * indices per triangle. The result is written into meshFilter's shared mesh.
 */
using System.Collections.Generic;
using UnityEngine;


public class MapMaskMaker : MonoBehaviour
{
    public MeshFilter meshFilter;
    public string MeshName = "MapMask";

    private List<GameObject> VerticesList = new List<GameObject>();
    [SerializeField]
    private List<MapMaskObj> TrianglesList = new List<MapMaskObj>();

    private List<Vector3> verticesList = new List<Vector3>();
    private List<int> trianglesList = new List<int>();
    private List<Vector2> uvs = new List<Vector2>();

    private Mesh mesh
    {
        get { return meshFilter.mesh; }
    }

    /// <summary>
    /// Renames each child after its order and Alpha; for example, the third child with Alpha 0.5
    /// becomes "2_0.5". Every child needs a MapMaskObj.
    /// </summary>
    public void CorrectName()
    {
        int counter = 0;
        foreach (Transform point in transform)
        {
            MapMaskObj mm = point.GetComponent<MapMaskObj>();
            mm.gameObject.name = counter.ToString() + "_" + mm.Alpha;
            counter++;
        }

    }

    public void Create2()
    {
        verticesList = new List<Vector3>();
        trianglesList = new List<int>();
        VerticesList = new List<GameObject>();
        uvs = new List<Vector2>();
        List<MapMaskObj> verte = new List<MapMaskObj>();
        foreach (Transform point in transform)
        {
            MapMaskObj mm = point.GetComponent<MapMaskObj>();
            verte.Add(mm);
            // The offset is the world position minus this object's position, so this object's
            // rotation and scale are not applied.
            verticesList.Add(point.transform.position - transform.position);
            uvs.Add(new Vector2(mm.Alpha, mm.Alpha));
        }
        for (int j = 0; j < TrianglesList.Count; j++)
        {
            if (TrianglesList[j] == null)
            {
                continue;
            }
            // The index is the child's place in the loop order above; null entries are skipped and
            // take no slot.
            int index = verte.IndexOf(TrianglesList[j]);
            trianglesList.Add(index);
        }
        meshFilter.sharedMesh.SetVertices(verticesList);
        meshFilter.sharedMesh.SetIndices(trianglesList.ToArray(), MeshTopology.Triangles, 0);
        meshFilter.sharedMesh.SetUVs(0, uvs);
        // Passing false keeps the mesh readable on the CPU after upload.
        meshFilter.sharedMesh.UploadMeshData(false);
    }

    public void HideChilren()
    {
        foreach (Transform point in transform)
        {
            MeshRenderer mr = point.GetComponent<MeshRenderer>();
            // Flips rather than sets, so each call toggles every child's renderer.
            mr.enabled = !mr.enabled;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
