/*
 * Checks that a scene change passes through the MTPResourceRelease scene for about one second
 * before the target scene loads, that a second change requested meanwhile is dropped, and that the
 * SceneSwitch and DataManager objects outlive the change.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class SceneSwitchTests : Play
    {
        [Fact]
        public void ChangesSceneThroughTheReleaseSceneAndDropsASecondRequest()
        {
            Run("scene Title");
            GameObject sceneObject = GameObject.Find("Main Camera");
            Run("call SceneSwitch.ChangeScene StageTest", "frames 1");
            Assert.Equal("MTPResourceRelease", SceneManager.GetActiveScene().name);
            // A destroyed Unity object compares equal to null, so this shows that the old scene's
            // camera is gone after one frame.
            Assert.True(sceneObject == null);
            Run("call SceneSwitch.ChangeScene Puzzle", "wait 1", "frames 3");
            Assert.Equal("StageTest", SceneManager.GetActiveScene().name);
            Assert.Equal(SceneSwitch.SceneID.StageTest, SceneSwitch.Instance.NowScene);
            Assert.NotNull(GameObject.Find("SceneSwitch"));
            Assert.NotNull(GameObject.Find("DataManager").GetComponent<LocalDataLoader>());
        }

        [Fact]
        public void TheReleaseSceneWaitsOneSecond()
        {
            // The first check falls before the one-second mark and the second after it.
            Run("scene Title", "call SceneSwitch.ChangeScene Title", "frames 1");
            Run("wait 0.9");
            Assert.Equal("MTPResourceRelease", SceneManager.GetActiveScene().name);
            Run("wait 0.2");
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
        }
    }
}
