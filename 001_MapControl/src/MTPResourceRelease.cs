/*
 * After unused assets are freed and one second passes, the scene named by SceneSwitch's NowScene
 * is loaded again.
 */
using System.Collections;
using System.Collections.Generic;
using Base;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;


public class MTPResourceRelease : MonoBehaviour
{

    IEnumerator Start()
    {
        yield return Resources.UnloadUnusedAssets();

        Debug.Log("-------in Test scene-----\n");
        yield return new WaitForSeconds(1f);

        // The scene name is the NowScene value's ToString().
        yield return SceneManager.LoadSceneAsync(SingletonDontDestroyMonoBehaviour<SceneSwitch>.Instance.NowScene.ToString());
    }



    // Update is called once per frame
    void Update()
    {

    }
}
