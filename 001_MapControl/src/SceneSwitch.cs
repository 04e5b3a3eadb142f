/*
 * Keeps one persistent object that knows which scene is current or about to load, and runs every
 * scene change. On first setup, Initialize reads the active scene's name and turns it into a
 * SceneID. ChangeScene records the destination, rejects overlapping requests through
 * isSceneChanging, and starts a coroutine. That coroutine waits until the active scene's name
 * equals the destination's enum name, then clears the flag and runs the callback. SetFps reapplies
 * vSync from NowScene at each of these steps.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneSwitch : SingletonDontDestroyMonoBehaviour<SceneSwitch>
{
    public enum SceneID
    {
        None = 0,
        Puzzle = 1,
        Map = 2,
        Title = 3,
        Loading = 4,
        StageTest = 5,
    }

    private bool isSceneChanging;
    /// <summary>
    /// This is the destination scene. It defaults to Map and Initialize overwrites it from the
    /// active scene name. NowScene returns this same field, so during a change it already reports
    /// the destination, not the scene still on screen.
    /// </summary>
    private SceneID nextSceneID = SceneID.Map;

    public SceneID NowScene { get { return nextSceneID; } }

    public void Init() { }

    protected override void Initialize()
    {
        base.Initialize();
        Scene activeScene = SceneManager.GetActiveScene();
        // These strings must match the enum member names exactly, because OnChangeScene later
        // compares the active scene against nextSceneID.ToString().
        if (activeScene.name == "Map")
        {
            nextSceneID = SceneID.Map;
        }
        else if (activeScene.name == "Puzzle")
        {
            nextSceneID = SceneID.Puzzle;
        }
        else if (activeScene.name == "Title")
        {
            nextSceneID = SceneID.Title;
        }
        else if (activeScene.name == "Loading")
        {
            nextSceneID = SceneID.Loading;
        }
        else if (activeScene.name == "StageTest")
        {
            nextSceneID = SceneID.StageTest;
        }
        else
        {
            // An unrecognised scene only logs, and nextSceneID keeps its previous value, which is
            // Map by default.
            Debug.LogError("unknown scene ...");
        }
        SetFps();
    }

    public void ChangeScene(SceneID sceneID, NoParameterDel onChangeOver = null)
    {
        // A request that arrives during a change is dropped without notice: nextSceneID stays as
        // it was and that request's callback never runs.
        if (isSceneChanging)
        {
            return;
        }
        isSceneChanging = true;
        nextSceneID = sceneID;
        // vSync for the destination is applied before loading starts, and again once the change
        // completes.
        SetFps();
        StartCoroutine(OnChangeScene(onChangeOver));
    }

    private IEnumerator OnChangeScene(NoParameterDel onChangeOver)
    {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        // Always loads the intermediate "MTPResourceRelease" scene in Single mode whatever sceneID
        // is. The next scene is opened from there, using NowScene; the change lasts until it is open.
        yield return SceneManager.LoadSceneAsync("MTPResourceRelease", LoadSceneMode.Single);
        // This checks once per frame with no limit. If the destination never becomes active,
        // isSceneChanging stays true and every later ChangeScene call is ignored.
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == nextSceneID.ToString());
        // The flag is cleared before the callback runs, so the callback can start another
        // ChangeScene.
        isSceneChanging = false;
        if (onChangeOver != null)
        {
            onChangeOver.Invoke();
        }
        SetFps();
    }

    private void SetFps()
    {
        // vSyncCount 1 waits for every vertical blank and 2 for every second one, so on a 60 Hz
        // display Puzzle runs at 60 fps and other scenes at 30 fps.
        if (NowScene == SceneID.Puzzle)
        {
            QualitySettings.vSyncCount = 1;
        }
        else
        {
            QualitySettings.vSyncCount = 2;
        }
    }
}
