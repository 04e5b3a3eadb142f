using UnityEngine;

/// <summary>
/// Merges the child meshes of a map into one and undoes it (editor use, Map.cs).
/// </summary>
public abstract class CombineMesh : MonoBehaviour {

	public abstract void Merge();

	public abstract void DeleteMergeMesh();
}
