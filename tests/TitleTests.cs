/*
 * Tests that drive the title scene through text commands given to Run (scene, wait, frames, click,
 * type, back, pause) and check a text dump of the screen for expected substrings. ScreenNow
 * produces that dump, AtTheTitle starts the server and opens a fresh title, and CreatePlayer
 * registers a user straight through Connections. Some state outlives a single step:
 * DataManager.LastResponseState, HTTP.ServerRoot and Application.persistentDataPath. The tests set
 * these and change or restore them in a fixed order around Engine.Reset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    public class TitleTests : Play
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with no stored response
        /// state, including those after a theory row that sets one.
        /// </summary>
        public TitleTests()
        {
            DataManager.LastResponseState = RESPONSE_STATE.NONE;
        }

        string ScreenNow()
        {
            // Clearing the builder first means the returned text holds only this dump; a later
            // Screen.ToString() without a new "screen" re-reads the same dump.
            Screen.GetStringBuilder().Clear();
            Run("screen");
            return Screen.ToString();
        }

        [Fact]
        public void BootPlaysTheTitleMusicAndOpensTheButtonsAfterOneAndAHalfSeconds()
        {
            Run("scene Title", "wait 1");
            Assert.Contains("      Fade", ScreenNow());
            // At one second the buttons are not open yet, so this click leaves the response state
            // at NONE; the extra 1.2 s passes the 1.5 s mark and the fade ends.
            Run("click TitleMainWindow.OnClick_Start", "wait 1.2");
            Assert.Equal(RESPONSE_STATE.NONE, DataManager.LastResponseState);
            Assert.Contains("audio bgm_002 playing", ScreenNow());
            Assert.DoesNotContain("      Fade", Screen.ToString());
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
            // A stored user lets the last row show that INVALID_UUID wipes the local player, while
            // the other rows keep it.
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
            // The Android platform makes OK open the market link; LinuxPlayer is set back before
            // the assert so the changed platform stays inside this test.
            Application.platform = RuntimePlatform.Android;
            DataManager.LastResponseState = RESPONSE_STATE.VERSION_UPDATE;
            Run("scene Title", "frames 2", "click TextWindow.OnClick_OK", "frames 2");
            Application.platform = RuntimePlatform.LinuxPlayer;
            Assert.Equal("market://details?id=" + Application.identifier, Application.OpenedUrls[Application.OpenedUrls.Count - 1]);
        }

        [Fact]
        public void TheBackKeyClosesTheNewestWindowAndOnTheTitleAsksToQuit()
        {
            // "wait 2" passes the 1.5 s button delay; back on the bare title asks whether to quit.
            Run("scene Title", "wait 2", "back");
            Assert.Contains("title [\"ゲームを終了する\"]", ScreenNow());
            // The second back closes the newest window, the quit dialog, without quitting; the
            // third back opens it again so OK can quit.
            Run("back", "frames 2");
            Assert.DoesNotContain("TextWindow", ScreenNow());
            Assert.False(Application.QuitRequested);
            Run("back", "click TextWindow.OnClick_OK", "frames 2");
            Assert.True(Application.QuitRequested);
        }
    

        /// <summary>The title of a fresh device, its buttons open, with the server stand-in answering.</summary>
        void AtTheTitle()
        {
            // The server is started only when none is running yet.
            if (Server == null) StartServer();
            Run("scene Title", "wait 2");
        }

        /// <summary>A player made as the sex-select window makes one.</summary>
        void CreatePlayer()
        {
            // The callback stores the returned ids whether or not isError is set; "frames 5" lets
            // the reply arrive.
            new Connections().CreateNewUser(1, (init, isError) => CryptographicProtection.CreateUser(init.user_id, init.crypted_user_id));
            Run("frames 5");
        }

        [Fact]
        public void TermsThenSexSelectionGoBackWhereTheyShould()
        {
            AtTheTitle();
            Run("click TitleMainWindow.OnClick_Start", "frames 10", "click TitleAgreeTermsWindow.OnClick_Privacy", "frames 2");
            Assert.Contains("\"https://web.game-assets.example/static/privacy.html\"", ScreenNow());
            // The first back closes the privacy page, and the second, on the terms window, asks
            // about returning to the title.
            Run("back", "frames 2", "back", "frames 2");
            Assert.Contains("title [\"タイトルに戻る\"]", ScreenNow());
            Assert.False(LocalData.IsAgreeTerms);
            // After agreeing, choosing sex 2 opens a confirmation; back closes only that, leaving
            // the sex prompt.
            Run("click TextWindow.OnClick_OK", "click TitleMainWindow.OnClick_Start", "frames 10", "click TitleAgreeTermsWindow.OnClick_Agree", "frames 2",
                "click SexSelectWindow.OnClick_Sex 2", "back");
            Assert.True(LocalData.IsAgreeTerms);
            Assert.Contains("txtComment [\"主人公の性別を選んでください", ScreenNow());
            // A reply that is not the server's (here an image) fails user_init; yes may then try again.
            string root = HTTP.ServerRoot;
            // The trailing '?' turns every appended request path into a query, so each request
            // fetches the image.
            HTTP.ServerRoot = root + "img/event_banner_0001.png?";
            Run("click SexSelectWindow.OnClick_Sex 2", "click SexSelectWindow.OnClick_YesNo true", "frames 10");
            Assert.Contains("\"女性でよろしいですか？\"", ScreenNow());
            HTTP.ServerRoot = root;
            // With the root restored, the same yes creates the user.
            Run("click SexSelectWindow.OnClick_YesNo true", "frames 10");
            Assert.True(LocalData.IsUserCreated);
        }

        [Fact]
        public void TheMenuClearsTheCacheOnYesAndShowsTheTermsPage()
        {
            AtTheTitle();
            Run("click TitleMainWindow.OnClick_Menu", "frames 10", "click TitleMenuWindow.OnClick_Cache", "frames 2", "click TextWindow.OnClick_Close", "frames 2");
            Assert.DoesNotContain("TextWindow", ScreenNow());
            Run("click TitleMainWindow.OnClick_Menu", "frames 10", "click TitleMenuWindow.OnClick_Cache", "frames 2", "click TextWindow.OnClick_OK", "frames 2");
            Assert.Contains("text [\"キャッシュをクリアしました\"]", ScreenNow());
            Run("click TextWindow.OnClick_OK", "click TitleMainWindow.OnClick_Menu", "frames 10", "click TitleMenuWindow.OnClick_Terms", "frames 2");
            Assert.Contains("txtTitle [\"利用規約\"]", ScreenNow());
            Assert.Contains("webView [WebViewObject, \"https://web.game-assets.example/static/kiyaku.html\"]", Screen.ToString());
            Run("back", "frames 2");
            Assert.DoesNotContain("WebViewWindow", ScreenNow());
        }

        [Fact]
        public void AnotherDeviceTakesThePlayerOverWithTheTransferAccount()
        {
            AtTheTitle();
            CreatePlayer();
            // The first device's id is captured before the transfer, for comparison afterwards.
            string userId = CryptographicProtection.UserId;
            // The confirmation differs from the password, so creating the transfer data fails
            // first.
            Run("click TitleMainWindow.OnClick_Menu", "frames 10", "click TitleMenuWindow.OnClick_Transfer", "frames 2",
                "type TitleTransferDataWindow.inpAccount neko", "type TitleTransferDataWindow.inpPasswd pass1", "type TitleTransferDataWindow.inpPasswdConfirm pass2",
                "click TitleTransferDataWindow.OnClick_Create", "frames 10");
            Assert.Contains("\"引き継ぎ情報を設定できませんでした\"", ScreenNow());
            Run("click TextWindow.OnClick_OK", "frames 2", "type TitleTransferDataWindow.inpPasswdConfirm pass1", "click TitleTransferDataWindow.OnClick_Create", "frames 10");
            Assert.Contains("\"引き継ぎ情報を設定しました\"", ScreenNow());

            // A reset engine and a separate data path act as a second device with empty local
            // data.
            Engine.Reset();
            Application.persistentDataPath = Path.Combine(DataPath, "second");
            // The wrong password goes in first to reach the error message.
            Run("scene Title", "wait 2", "click TitleMainWindow.OnClick_Menu", "frames 10", "click TitleMenuWindow.OnClick_Transfer", "frames 2",
                "click TitleTransferDataWindow.OnClick_Succeed", "frames 2", "click TitleSucceedDataWindow.OnClick_Twitter", "frames 10",
                "click TitleSucceedDataWindow.OnClick_Address", "frames 2",
                "type TitleTransferMailInputWindow.inpAccount neko", "type TitleTransferMailInputWindow.inpPasswd pass2", "click TitleTransferMailInputWindow.OnClick_Ok", "frames 10");
            Assert.Contains("text [\"アカウントかパスワードが違います\"]", ScreenNow());
            Run("click TextWindow.OnClick_OK", "frames 2", "type TitleTransferMailInputWindow.inpPasswd pass1", "click TitleTransferMailInputWindow.OnClick_Ok", "frames 10");
            Assert.Contains("text [\"データの引き継ぎが / 完了しました\"]", ScreenNow());
            // The server moves the player to a new id; the first device's id is no longer known.
            Assert.True(LocalData.IsUserCreated);
            Assert.NotEqual(userId, CryptographicProtection.UserId);

            // Back on the first device's data path, Start logs in with the old id. This device
            // then gets the same wipe as the theory's INVALID_UUID row.
            Engine.Reset();
            Application.persistentDataPath = DataPath;
            Run("scene Title", "wait 2", "click TitleMainWindow.OnClick_Start", "wait 5");
            Assert.Contains("title [\"引き継ぎ完了\"]", ScreenNow());
            Assert.False(LocalData.IsUserCreated);
        }

        [Fact]
        public void GoingToTheBackgroundWithHeartsMissingSchedulesTheirRefill()
        {
            AtTheTitle();
            // No player exists yet, so pausing schedules nothing.
            Run("pause on");
            Assert.Contains("~ notifications: none", Screen.ToString());
            CreatePlayer();
            // User info is read before and after PuzzleStart so the local heart count reflects the
            // heart the puzzle spent.
            new Connections().GetUserInfo((info, isError) => DataManager.Instance.UpdateData(ApiDefine.user_info, info));
            Run("frames 5");
            new Connections().PuzzleStart(new StageList { category = 1, stage_id = 1 }, new List<Item>(), (start, isError) => { });
            Run("frames 5");
            new Connections().GetUserInfo((info, isError) => DataManager.Instance.UpdateData(ApiDefine.user_info, info));
            Run("frames 5", "pause on");
            // One heart short: full one recovery interval (1800 s) after the puzzle started.
            Assert.Matches(@"~ notifications: #1 in 1(7[5-9]\d|800) s: ハート回復 / ハートが満タンになりました", Screen.ToString());
            Run("pause off");
            // The dump keeps earlier output, so EndsWith checks only the newest notification line.
            Assert.EndsWith("~ notifications: none" + Environment.NewLine, Screen.ToString());
        }

        [Fact]
        public void AFailedLoginHidesTheLoadingIcon()
        {
            AtTheTitle();
            CreatePlayer();
            // As in the sex-select test, the trailing '?' makes the login request fetch the image
            // and fail.
            HTTP.ServerRoot += "img/event_banner_0001.png?";
            Run("click TitleMainWindow.OnClick_Start", "frames 10");
            // Loading is the child of FrontCanvas that must be inactive after the failed login.
            Assert.False(TitleUIManager.Instance.FrontCanvas.transform.Find("Loading").gameObject.activeSelf);
        }

        [Fact]
        public void LeavingTheStageTestLeavesItsMode()
        {
            // The back button of the StageTest scene must clear the stage-test flag it set.
            Run("scene StageTest", "frames 2", "click StageTestScene.OnClick_Back");
            Assert.False(DataManager.Instance.IsInStageTestMode);
        }
    }
}
