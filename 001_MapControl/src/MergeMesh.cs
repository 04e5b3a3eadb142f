/*
 * Combines every child mesh into one mesh on this object and hides the children. It then rewrites
 * each group of four vertices to point at one sprite's rectangle in an atlas, so the merged mesh
 * draws with a single material. The sprite for each group is chosen by the main texture name of
 * the matching child renderer, in the order GetComponentsInChildren returns them. DeleteMergeMesh
 * undoes the merge by removing the added components and showing the hidden children again.
 */
using System.Collections.Generic;
using UnityEngine;

public class MergeMesh :CombineMesh {

	public Material _Material;
	public Texture AtlasInResources;

	/// <summary>
	/// Loads the sprites sliced from the atlas through Resources, using the atlas texture's name.
	/// It maps each sprite name to four UV corners, normalised by the atlas size. It returns null
	/// when no sprite is found.
	/// </summary>
	Dictionary<string,List<Vector2>> GetTexUVFromAtlas(){
		Dictionary<string,List<Vector2>> dic = new Dictionary<string, List<Vector2>> ();
		Sprite[] sprites = Resources.LoadAll<Sprite> (AtlasInResources.name);
		if (sprites.Length == 0) {
			Debug.LogError ("tex : '" + AtlasInResources.name + "' is not in Resources folder !!");
			return null;
		}
		float w = AtlasInResources.width;
		float h = AtlasInResources.height;
		foreach(Sprite sp in sprites){
			List<Vector2> points = new List<Vector2> ();

			// Corners are stored in the order bottom-left, top-right, bottom-right, top-left. For
			// example, a 32x32 rect at (64,0) in a 256x128 atlas gives (0.25,0), (0.375,0.25),
			// (0.375,0) and (0.25,0.25).
			points.Add (new Vector2 (sp.rect.x / w, sp.rect.y / h));
			points.Add (new Vector2 ((sp.rect.x + sp.rect.width) / w, (sp.rect.y +sp.rect.height)/ h));
			points.Add (new Vector2 ((sp.rect.x + sp.rect.width) / w, sp.rect.y  / h));
			points.Add (new Vector2 (sp.rect.x / w, (sp.rect.y + sp.rect.height) / h));
			dic.Add (sp.name, points);
		}
		return dic;
	}

	void Merge_Mesh(){

		List<string> texNames = new List<string>();
		MeshRenderer[] ms = GetComponentsInChildren<MeshRenderer> ();

		for (int i = 0; i < ms.Length; i++) {
			texNames.Add(ms[i].sharedMaterial.mainTexture.name);
		}
	
		// create new
		MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter> ();
		CombineInstance[] instances = new CombineInstance[meshFilters.Length];
		for (int i = 0; i < meshFilters.Length; i++) {
			instances [i].mesh = meshFilters [i].sharedMesh;
			instances [i].subMeshIndex = 0;
			// Each child mesh is moved into this object's local space, so the combined mesh lines
			// up once it sits under this transform.
			instances [i].transform = transform.worldToLocalMatrix * meshFilters [i].transform.localToWorldMatrix;
			meshFilters[i].gameObject.SetActive(false);
		}
		   		
		MeshFilter filter = transform.gameObject.AddComponent<MeshFilter>();
		filter.sharedMesh = new Mesh();
		// With mergeSubMeshes set to true the result has one submesh, which matches the single
		// material assigned below.
		filter.sharedMesh.CombineMeshes (instances,true);
		filter.sharedMesh.name = name + "_MergeMesh";
		filter.transform.gameObject.SetActive (true);

		// get uv from mask atlas prefix name
		Dictionary<string,List<Vector2>> dic_uvs = GetTexUVFromAtlas();

		// create UVs
		List<Vector2> uvs = new List<Vector2> (filter.sharedMesh.uv);
		int nextTexIndex = 0;
		// Each block of four vertices takes the UVs of the next texture name. Any lookup failure,
		// such as a missing sprite name, stops the loop. Vertices after that keep their combined
		// UVs.
		for (int i = 0; i < uvs.Count; i += 4) {
			try{
				uvs [i] = dic_uvs [texNames [nextTexIndex]] [0];
				uvs [i + 1] = dic_uvs [texNames [nextTexIndex]] [1]; 
				uvs [i + 2] = dic_uvs [texNames [nextTexIndex]] [2]; 
				uvs [i + 3] = dic_uvs [texNames [nextTexIndex]] [3]; 
				nextTexIndex ++;
			}catch{
				Debug.LogError("can't find '" + texNames[nextTexIndex]+ "' in '" + AtlasInResources.name +"' ...");
				break;
			}
		}
		filter.sharedMesh.SetUVs (0, uvs);
		filter.sharedMesh.UploadMeshData (false);

		// Render
		MeshRenderer render = transform.gameObject.AddComponent<MeshRenderer> ();
		render.sharedMaterial = this._Material;
		render.receiveShadows = false;
		render.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
		render.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
	}

	public override void Merge (){
		Merge_Mesh ();
	}

	public override void DeleteMergeMesh (){

		MeshFilter filter = transform.gameObject.GetComponent<MeshFilter> ();
		if (filter != null) {
			DestroyImmediate (filter);
		}

		MeshRenderer render = transform.gameObject.GetComponent<MeshRenderer> ();
		if (render != null) {
			DestroyImmediate (render);
		}

		// Only direct children whose names contain "sprite#" are reactivated.
		for (int i = 0; i < transform.childCount; i++) {
			Transform child = transform.GetChild (i);
			if ((child != null) && (child.gameObject != null) && child.name.Contains("sprite#")) {
				child.gameObject.SetActive (true);
			}
		}
	}
}
