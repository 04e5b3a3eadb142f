/*
 * Each frame passes the cube's world position to the material as the colour _Cube and its x scale
 * as _Range.
 */
using UnityEngine;

public class MapMaskMaker2 : MonoBehaviour {

    [SerializeField]
    GameObject cube;

    [SerializeField]
    Material mat;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        mat.SetColor("_Cube", new Color(cube.transform.position.x, cube.transform.position.y, cube.transform.position.z, 1f));
        mat.SetFloat("_Range", cube.transform.localScale.x);
    }
}
