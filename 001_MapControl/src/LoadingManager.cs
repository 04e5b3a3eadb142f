/*
 * Start prepares the loading scene: it initialises scene switching and the UI manager, then blacks
 * out, opens the main window and fades.
 */
using Base;
using UnityEngine;

/// <summary>
/// ロードシーンのマネージャー
/// </summary>
public class LoadingManager : MonoBehaviour {

	private void Awake()
    {
        
    }

	void Start ()
    {
        SingletonDontDestroyMonoBehaviour<SceneSwitch>.Instance.Init();
        // Init sets LoadingUIManager.Instance, which the following calls need.
        FindObjectOfType<LoadingUIManager>().Init();

        // ブラックにする
        LoadingUIManager.Instance.Black();
        LoadingUIManager.Instance.OpenMainWindow();
        LoadingUIManager.Instance.FadeOut(null);
    }

    void OnDestroy()
    {
        Debug.Log("----LoadingManager.OnDestroy()---------");
    }
}
