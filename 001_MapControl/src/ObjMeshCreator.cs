/*
 * Writes a MeshFilter's mesh as Wavefront OBJ text to a file under the project's Assets folder,
 * mirrored along X. Create chooses the path and the scale. MeshToString emits the vertices, the
 * texture coordinates and one face group per submesh, naming the design and logo materials for
 * submeshes 0 and 1.
 */
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class ObjMeshCreator {
	public static void Create(MeshFilter meshFilter, string _name){
		// This path is relative, so it resolves against the process working directory.
		string prefix = @"Assets\Content\Models\others\map masks\";
		string path = string.Format (@"{0}{1}.obj",prefix, _name);
		using (StreamWriter sw = new StreamWriter (path)) {
			sw.Write(MeshToString (meshFilter, new Vector3(-1,1,1)));
			sw.Close ();
		}
	}

	private static string MeshToString( MeshFilter mf, Vector3 scale){
		Mesh mesh = mf.mesh;
		Material[] sharedMaterials = mf.GetComponent<Renderer> ().sharedMaterials;
		Vector2 texOffset = mf.GetComponent<Renderer> ().material.GetTextureOffset ("_MainTex");
		Vector2 texScale = mf.GetComponent<Renderer> ().material.GetTextureScale ("_MainTex");

		StringBuilder sb = new StringBuilder ();
		sb.Append ("mtllib design.mtl").Append("\n");
		sb.Append ("g ").Append ("mesh").Append ("\n");
		// vertex
		foreach (Vector3 vect in mesh.vertices) {
			sb.Append (string.Format ("v {0} {1} {2}\n", vect.x * scale.x, vect.y * scale.y, vect.z * scale.z));
		}
		sb.Append ("\n");

		// Collects every vertex index used by submesh 1. Those vertices keep their raw UVs, while
		// all others get the material's texture tiling and offset applied.
		Dictionary<int, int> dic_uv_size0 = new Dictionary<int, int> ();
		int[] triangles0;
		if (mesh.subMeshCount > 1) {
			triangles0 = mesh.GetTriangles (1);
			for (int i = 0; i < triangles0.Length; i += 3) {
				if (!dic_uv_size0.ContainsKey (triangles0 [i])) {
					dic_uv_size0.Add (triangles0 [i], 1);
				}
				if (!dic_uv_size0.ContainsKey (triangles0 [i + 1])) {
					dic_uv_size0.Add (triangles0 [i+1], 1);
				}
				if (!dic_uv_size0.ContainsKey (triangles0 [i + 2])) {
					dic_uv_size0.Add (triangles0 [i+2], 1);
				}
			}
		}
		// uv
		for (int i = 0 ; i != mesh.uv.Length ; i ++){
			// For example, uv (0.5,0.5) with scale (2,1) and offset (0.1,0) becomes (1.1,0.5).
			Vector2 switchedUV = Vector2.Scale (mesh.uv[i], texScale) + texOffset;
			if (dic_uv_size0.ContainsKey (i)) {
				sb.Append (string.Format ("vt {0} {1}\n", mesh.uv [i].x, mesh.uv [i].y));
			} else {
				sb.Append (string.Format ("vt {0} {1}\n", switchedUV.x, switchedUV.y));
			}
		}

		// triangles
		for (int ii = 0 ; ii < mesh.subMeshCount ;  ii ++){
			sb.Append ("\n");
			if (ii == 0) {
				sb.Append ("usemtl ").Append ("Material_design").Append ("\n");
			}
			if (ii == 1) {
				sb.Append ("usemtl ").Append ("Material_logo").Append ("\n");
			}
			int[] triangles = mesh.GetTriangles (ii);
			for (int i = 0 ; i < triangles.Length ; i += 3){
				// OBJ indices are 1-based. Swapping the second and third vertex reverses the
				// winding, which offsets the X mirror. For example, triangle 0,1,2 is written as
				// "f 1/1 3/3 2/2".
				sb.Append (string.Format ("f {0}/{0} {1}/{1} {2}/{2}\n", triangles [i] + 1,triangles [i + 2] + 1, triangles [i + 1] + 1));
			}
		}		

		return sb.ToString ();
	}
}
