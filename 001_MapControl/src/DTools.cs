using UnityEngine;

/// <summary>
/// Debug tool switch placed in the boot scene; DataManager turns it off in submission builds.
/// </summary>
public class DTools : MonoBehaviour
{
	public bool IsOpenTest = true;
}
