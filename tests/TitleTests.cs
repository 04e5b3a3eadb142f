using UnityEngine;
using Xunit;

namespace Tests
{
    public class TitleTests : Play
    {
        public TitleTests()
        {
            DataManager.LastResponseState = RESPONSE_STATE.NONE;
        }

        string ScreenNow()
        {
            Screen.GetStringBuilder().Clear();
            Run("screen");
            return Screen.ToString();
        }

        [Fact]
        public void BootPlaysTheTitleMusicAndOpensTheButtonsAfterOneAndAHalfSeconds()
        {
            Run("scene Title", "wait 1", "click TitleMainWindow.OnClick_Start", "wait 1");
            Assert.Equal(RESPONSE_STATE.NONE, DataManager.LastResponseState);
            Assert.Contains("audio bgm_002 playing", ScreenNow());
            Assert.True(DataManager.Instance.MapToPuzzleData != null);
            // No server answers here: the game comes back to the title with the no-response dialog.
            Run("click TitleMainWindow.OnClick_Start", "wait 5");
            Assert.Contains("title [\"通信エラー\"]", ScreenNow());
        }

        [Theory]
        [InlineData(RESPONSE_STATE.MAINTENENCE, "メンテナンス中@15:00まで\\nお待ちください", "メンテナンス中", "15:00まで / お待ちください", false)]
        [InlineData(RESPONSE_STATE.MAINTENENCE, "a@b@c", "メンテナンス", "a@b@c", false)]
        [InlineData(RESPONSE_STATE.VERSION_UPDATE, "", "アップデート報告", "最新のバージョンに / アップデートを / お願いいたします", false)]
        [InlineData(RESPONSE_STATE.INVALID_UUID, "", "引き継ぎ完了", "この端末のプレイヤー / データは、他の端末に / 引き継がれました / 新規にゲームを始めます", true)]
        public void TheTitleExplainsTheStoredResponseState(RESPONSE_STATE state, string serverText, string title, string text, bool wiped)
        {
            CryptographicProtection.CreateUser("7", "crypted7");
            DataManager.LastResponseState = state;
            HTTP.GetInstance().MaintainenceTime = serverText;
            Run("scene Title", "frames 2");
            string screen = ScreenNow();
            Assert.Contains("title [\"" + title + "\"]", screen);
            Assert.Contains("text [\"" + text + "\"]", screen);
            Assert.Equal(!wiped, LocalData.IsUserCreated);
        }

        [Fact]
        public void VersionUpdateSendsThePlayerToTheStore()
        {
            Application.platform = RuntimePlatform.Android;
            DataManager.LastResponseState = RESPONSE_STATE.VERSION_UPDATE;
            Run("scene Title", "frames 2", "click TextWindow.OnClick_OK", "frames 2");
            Application.platform = RuntimePlatform.LinuxPlayer;
            Assert.Equal("market://details?id=" + Application.identifier, Application.OpenedUrls[Application.OpenedUrls.Count - 1]);
        }

        [Fact]
        public void TheBackKeyClosesTheNewestWindowAndOnTheTitleAsksToQuit()
        {
            Run("scene Title", "wait 2", "back");
            Assert.Contains("title [\"ゲームを終了する\"]", ScreenNow());
            Run("back", "frames 2");
            Assert.DoesNotContain("TextWindow", ScreenNow());
            Assert.False(Application.QuitRequested);
            Run("back", "click TextWindow.OnClick_OK", "frames 2");
            Assert.True(Application.QuitRequested);
        }
    }
}
