using UnityEngine;
using Xunit;

namespace Tests
{
    public class OfflineTests : Play
    {
        [Fact]
        public void TheLocalServerTypeGoesFromTheTitleThroughLoadingToTheMapOnSampleData()
        {
            // The title's Start still sends title_init, as the player's start does, to the server stand-in.
            StartServer();
            Player.Scenes.ServerType = ServerType.Local;
            Run("scene Title", "frames 60", "click TitleMainWindow.OnClick_Start", "wait 4");
            Assert.NotNull(Object.FindObjectOfType<LoadingManager>());
            Run("wait 8");
            Assert.NotNull(Object.FindObjectOfType<MapMainWindow>());
            Run("screen");
            // The HUD shows the sample player's stars (a random number of LocalDataLoader's).
            Assert.Contains("numStar [\"" + DataManager.Instance.GetData<UserInfo>().star + "\"]", Screen.ToString());
        }
    }
}
