/*
 * Drives the game from the title scene through the test harness's Run commands: frames, calls,
 * clicks, swipes and screen dumps. The tests then check game and server state or the printed
 * screen. They cover a tutorial popup whose click reaches the server, how a click reports an
 * exception thrown by the game's handler as opposed to a click on a window that is not shown, and
 * whether the input blocker stops puzzle swipes.
 */
using System;
using System.Linq;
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
            // The new user's plain and encrypted ids go to CryptographicProtection. The map data
            // is asked for five frames later.
            new Connections().CreateNewUser(1, (init, isError) => CryptographicProtection.CreateUser(init.user_id, init.crypted_user_id));
            Run("frames 5");
            new Connections().GetDataInMapFirst((info, isError) => { });
            // The StoryFinish tutorial is opened directly through BaseUIManager, and the screen is
            // dumped two frames later.
            Run("frames 10", "call BaseUIManager.OpenTutorial StoryFinish", "frames 2", "screen");
            Assert.Contains("Text [\"ストーリーを見ると報酬がもらえるよ！\"]", Screen.ToString());
            // The click closes the popup. The later GetDataInMapFirst reloads the tutorial status,
            // so the last assertion reads what the server kept, not a local flag.
            Run("click PuzzleTutorialWindow.OnClick", "frames 10");
            Assert.Null(UnityEngine.Object.FindObjectOfType<PuzzleTutorialWindow>());
            // The status read again from the server no longer has it.
            new Connections().GetDataInMapFirst((info, isError) => { });
            Run("frames 10");
            Assert.False(DataManager.Instance.IsTutorial(KindTutorial.StoryFinish));
        }

        [Fact]
        public void WhatTheGamesCodeThrowsInAClickIsAScriptErrorAndAClickOnNothingShownIsNot()
        {
            StartServer();
            Run("scene Title");
            // The first five new-player steps lead up to the sex select window.
            Run(NewPlayerButtons.Take(5).ToArray());
            // Sex value 3 makes the game's handler throw ArgumentOutOfRangeException. The second
            // click names a window that was never opened.
            Run("click SexSelectWindow.OnClick_Sex 3", "click NoSuchWindow.OnClick_Close");
            Assert.Contains("! exception: ArgumentOutOfRangeException", Screen.ToString());
            Assert.Contains("? click: no NoSuchWindow is shown", Screen.ToString());
            // Only the game's exception is recorded. The click on a missing window is a note on
            // the screen, not an exception.
            Assert.IsType<ArgumentOutOfRangeException>(Assert.Single(Engine.Exceptions));
            Engine.Exceptions.Clear();
        }
    }

    public class InputBlockerTests : PuzzlePlay
    {
        [Fact]
        public void TheInputBlockerKeepsTouchesOffThePuzzleBoard()
        {
            // A twenty-move stage with a row of blanks on top. The moves counter shows whether a
            // swipe reached the board.
            Enter(Stage(20, new[] { "- - - - -", "3 4 5 1 2", "2 3 4 5 3", "1 1 2 1 4" }, new TargetData(DeleteTarget.Normal_Color01, 10)));
            Run("call BaseUIManager.ForbidAllPlayerUIInput true");
            Swipe(3, 0, -1, 0);
            Run("screen");
            // Still 20: the blocked swipe spent no move.
            Assert.Contains("HUD: moves 20 ", ScreenFrom("PuzzlePanel:"));
            Run("call BaseUIManager.ForbidAllPlayerUIInput false");
            Swipe(3, 0, -1, 0);
            Run("screen");
            // With the block lifted, the same swipe spends one move.
            Assert.Contains("HUD: moves 19 ", ScreenFrom("PuzzlePanel:"));
        }
    }
}
