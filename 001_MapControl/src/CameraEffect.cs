/*
 * When attached to a camera, copies each rendered frame to the destination through
 * effectMaterial's shader via Graphics.Blit.
 */
using UnityEngine;

public class CameraEffect : MonoBehaviour {

    public Material effectMaterial;

    void Start() {
	
	}

	void Update() { 	
	}

    //カメラの映像の上描く感じ
    void OnRenderImage(RenderTexture source, RenderTexture destination) {
        Graphics.Blit(source, destination, effectMaterial);
    }

}
