/*
 * Component whose Init method is empty and does nothing.
 */
using UnityEngine;

public class ClearConditions : MonoBehaviour {
	public void Init()
	{
	}
}
