using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    public class CoreTests : Play
    {
        [Fact]
        public void ATutorialPopupClosedByItsClickIsRecordedOnTheServer()
        {
            StartServer();
            Run("scene Title", "frames 2");
            new Connections().CreateNewUser(1, (init, isError) => CryptographicProtection.CreateUser(init.user_id, init.crypted_user_id));
            Run("frames 5");
            new Connections().GetDataInMapFirst((info, isError) => { });
            Run("frames 10", "call BaseUIManager.OpenTutorial StoryFinish", "frames 2", "screen");
            Assert.Contains("Text [\"ストーリーを見ると報酬がもらえるよ！\"]", Screen.ToString());
            Run("click PuzzleTutorialWindow.OnClick", "frames 10");
            Assert.Null(UnityEngine.Object.FindObjectOfType<PuzzleTutorialWindow>());
            // The status read again from the server no longer has it.
            new Connections().GetDataInMapFirst((info, isError) => { });
            Run("frames 10");
            Assert.False(DataManager.Instance.IsTutorial(KindTutorial.StoryFinish));
        }

        [Fact]
        public void TheInputBlockerKeepsTouchesOffThePuzzleBoard()
        {
            Run("scene StageTest", "frames 3", "type StageTestScene.inp 1", "click StageTestScene.OnClick_Go");
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Puzzle", 300));
            Run("wait 6", "click PuzzleTutorialWindow.OnClick", "frames 5", "call BaseUIManager.ForbidAllPlayerUIInput true",
                "touch 384 600", "drag 384 663", "release 384 663", "wait 2", "screen");
            Assert.Contains("HUD: moves 20 ", Screen.ToString());
            Run("call BaseUIManager.ForbidAllPlayerUIInput false", "touch 384 600", "drag 384 663", "release 384 663", "wait 3", "screen");
            Assert.Contains("HUD: moves 19 ", Screen.ToString());
        }
    }
}
