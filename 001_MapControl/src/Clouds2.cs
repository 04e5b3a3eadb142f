/*
 * Maps the camera's orthographic size to the material's _Aphla value each frame and writes it only
 * when it changes. Update can only run after Init has given it a camera and turned the object on.
 */
using UnityEngine;

public class Clouds2 : MonoBehaviour
{
    private Camera _camera;

    [SerializeField]
    private float minF;
    [SerializeField]
    private float maxF = 1;

    [SerializeField]
    private Material mat;

    /// <summary>
    /// The -99 start value makes sure the first frame writes.
    /// </summary>
    private float last = -99;

    private void Awake()
    {
        gameObject.SetActive(false);
    }


    public void Init(Camera _camera)
    {
        this._camera = _camera;
        gameObject.SetActive(true);
    }

    private void Update()
    {
        // With minF 2, maxF 6 and a size of 4, this gives 0.5; a size outside that range gives a
        // value below 0 or above 1.
        float tmp = (_camera.orthographicSize - minF) / (maxF - minF);
        if (tmp != last)
        {
            last = tmp;
            mat.SetFloat("_Aphla", tmp);
        }
    }
}
