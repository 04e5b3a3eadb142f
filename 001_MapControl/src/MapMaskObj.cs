/*
 * Per-point Alpha that MapMaskMaker writes into UVs and child names.
 */
using UnityEngine;

public class MapMaskObj : MonoBehaviour {
    public float Alpha=1f;
}
