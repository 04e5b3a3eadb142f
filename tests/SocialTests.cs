/*
 * Plays the Map's social features through scripted taps, drags and waits, then checks the screen's
 * text dump and, where needed, the cached data, the server's request log or files under DataPath.
 * Each test starts a fresh player on the Map, and some restart it with a changed server record
 * through StartAgainWith. Shown runs a script and returns only the dump taken after it. Shows
 * asserts each part appears, and Count tallies literal occurrences. Checks that depend on order
 * use regular expressions over the dump, where \s+ lets neighbouring dump lines match together.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    /// <summary>The Map's social windows as a player meets them: friends and hearts, presents, bottle mail,
    /// events and rankings, the daily login bonus.</summary>
    public class SocialTests : Play
    {
        void NewPlayerOnTheMap()
        {
            NewPlayer();
            // Waits 20 seconds of game time after NewPlayer so the following taps start from the
            // Map.
            Run("wait 20");
        }

        /// <summary>The same player starts again after its server record changed as a longer play would have
        /// changed it (hearts spent, the first tutorials and tasks done, a bonus queued).</summary>
        void StartAgainWith(string changes)
        {
            StartAgain(p =>
            {
                // Each top-level key of the JSON replaces that field of the player record.
                // DeepClone is needed because a JsonNode that still belongs to the parsed object
                // cannot be given a second parent.
                foreach (var change in JsonNode.Parse(changes).AsObject()) p[change.Key] = change.Value.DeepClone();
            });
            Run("wait 20");
        }

        /// <summary>A player past the first tutorials and two main tasks (the bottle mail opens from task 3).</summary>
        const string Veteran = "\"tutorials\": [6, 7, 8, 9, 10, 11, 12, 13], \"main_task\": 3";

        string Shown(params string[] lines)
        {
            Run(lines);
            // Clearing the builder first means the returned text holds only what the screen shows
            // after these lines, with no earlier dump mixed in.
            Screen.GetStringBuilder().Clear();
            Run("screen");
            return Screen.ToString();
        }

        static void Shows(string screen, params string[] parts)
        {
            foreach (string part in parts) Assert.Contains(part, screen);
        }

        static int Count(string screen, string part)
        {
            // Regex.Escape makes brackets and quotes in the part match literally. Matches are
            // counted without overlap.
            return Regex.Matches(screen, Regex.Escape(part)).Count;
        }

        [Fact]
        public void FriendsAreListedAndHeartsGoOnlyToTheCheckedFriendsOnceADay()
        {
            NewPlayerOnTheMap();
            // Opens the friend list and taps the link and Invitation buttons, so the dump shows
            // both friends, the link button's label and a text window's title.
            string s = Shown("click MapMainWindow.OnClick_Menu", "frames 30", "click MapMenuWindow.OnClick_Friend", "frames 30",
                "click FriendMainWindow.OnClick_Facebook", "frames 30", "click FriendMainWindow.OnClick_Invitation", "frames 10");
            Shows(s, "friendName [\"ミナ\"]",
                "friendName [\"ハル\"]",
                "txtFacebook [\"Facebook連携OFF\"]",
                "title [\"SNS連携をしよう\"]");

            s = Shown("click TextWindow.OnClick_OK", "frames 10", "click FriendMainWindow.OnClick_AskHeart", "frames 30",
                "click FriendHeartRelatedWindow.OnClick_Action", "frames 30");
            // Asking with no friend checked opens no message window at all.
            Assert.DoesNotContain("TextWindow", s);
            s = Shown("click FriendListItem#2.OnClickItem", "click FriendListItem#3.OnClickItem", "click FriendHeartRelatedWindow.OnClick_Action", "frames 30");
            Assert.Contains("text [\"フレンド2人にハートをお願いしました\"]", s);
            // After two checked friends are asked, only one FriendListItem remains, so asked
            // friends leave the ask list.
            Assert.Equal(1, Count(s, "[FriendListItem "));

            s = Shown("click TextWindow.OnClick_OK", "frames 10", "click FriendHeartRelatedWindow.OnClick_Close", "frames 10",
                "click FriendMainWindow.OnClick_SendHeart", "frames 30", "toggle FriendHeartRelatedWindow.toggleAllCheck on",
                "click FriendHeartRelatedWindow.OnClick_ToggleAllCheck", "click FriendHeartRelatedWindow.OnClick_Action", "frames 30");
            // Checking all sends a heart to three friends, after which the no-friend text and the
            // close label show instead of the list.
            Shows(s, "text [\"フレンド3人にハートを送りました\"]",
                "txtNoFriend [\"今日のプレゼントはこれでおしまい！明日もみんなとがんばろう\"]",
                "txtButton [\"閉じる\"]");
        }

        [Fact]
        public void AtZeroHeartsTheShortageAndShopWindowsCountDownAndRefillForCoins()
        {
            NewPlayerOnTheMap();
            StartAgainWith("{\"heart\": 0}");
            // Trying a stage with no hearts opens the shortage window, whose timer is below the 30
            // minutes of one interval.
            string s = Shown("click MapMainWindow.OnClick_Puzzle", "frames 30", "click MapStageWindiow.OnClick_GO", "frames 30");
            Assert.Matches("txtRecoverHeart \\[\"次のハートまで：29:[0-5][0-9]\"\\]", s);
            s = Shown("click MapHeartShortageWindow.OnClick_Close", "frames 30", "click MapStageWindiow.OnClick_Close", "frames 30",
                "click MapMainWindow.OnClick_AddHeart", "frames 10");
            // The countdown on the add-heart window is taken as shown. Two seconds later that
            // exact text must be gone, which shows that it ticks.
            string countdown = Regex.Match(s, "あと29:[0-5][0-9]で1つ回復").Value;
            Assert.NotEmpty(countdown);
            // objCover is absent while hearts are short and shows once they are full.
            Assert.DoesNotContain("objCover", s);
            Assert.DoesNotContain(countdown, Shown("wait 2"));

            s = Shown("click MapBuyHeartWindow.OnClick_BuyHeart", "frames 30");
            // The full refill costs 100 coins here, from 1000 to 900, and brings hearts to 5.
            Shows(s, "Contents [\"ハートを / 全回復しました\"]",
                "numHeart [\"5\"]",
                "numCoin [\"900\"]",
                "txtRecoveryTime [\"ハートは十分にあります\"]",
                "objCover");
            // Closing the message and going back once removes the buy window.
            Assert.DoesNotContain("MapBuyHeartWindow", Shown("click TextAndPictWindow.OnClick_OK", "frames 2", "back", "frames 2"));
        }

        [Fact]
        public void PresentsAreClaimedOneByOneOrAllAtOnceWithTheSameGiftsMerged()
        {
            NewPlayerOnTheMap();
            // Asks every friend for a heart, then backs out of the message, heart, friend and menu
            // windows to the Map.
            Run("click MapMainWindow.OnClick_Menu", "frames 30", "click MapMenuWindow.OnClick_Friend", "frames 30", "click FriendMainWindow.OnClick_AskHeart",
                "frames 30", "toggle FriendHeartRelatedWindow.toggleAllCheck on", "click FriendHeartRelatedWindow.OnClick_ToggleAllCheck",
                "click FriendHeartRelatedWindow.OnClick_Action", "frames 30", "click TextWindow.OnClick_OK", "frames 2", "back", "frames 2",
                "back", "frames 2", "back", "frames 30");
            string s = Shown("click MapMainWindow.OnClick_Present", "frames 30");
            Assert.Equal(5, Count(s, "[PresentListItem "));
            Assert.Contains("objName [\"コイン\"]", s);

            s = Shown("click PresentListItem#1.OnClickItem", "frames 30");
            // One claimed heart lifts hearts from 5 to 6 and leaves four presents.
            Shows(s, "Contents [\"ハート × 1\"]",
                "numHeart [\"6\"]");
            Assert.Equal(4, Count(s, "[PresentListItem "));

            s = Shown("click TextAndPictWindow.OnClick_OK", "frames 10", "click MapPresentWindow.OnClick_ReceiveAll", "frames 30");
            // ReceiveAll merges the three heart gifts into one ×3 row. Replace drops carriage
            // returns so the expected newline matches whatever the line ending. Hearts go 6 + 3 =
            // 9 and coins 1000 + 100 = 1,100.
            Assert.Contains("m_Name [\"ハート\"]\n            m_Value [\"×3\"]", s.Replace("\r", ""));
            Shows(s, "m_Value [\"×100\"]",
                "numHeart [\"9\"]",
                "numCoin [\"1,100\"]",
                "txtNonItem [\"すべて受取済みです\"]");

            s = Shown("click MapAcceptAllWindow.OnClick_Close", "frames 10", "click MapPresentWindow.OnClick_Received 1", "frames 30");
            Assert.Contains("m_TextTitle [\"受領済み一覧\"]", s);
            // The received list shows all five claimed presents, including the one claimed alone.
            Assert.Equal(5, Count(s, "objReceived"));
            Assert.DoesNotContain("MapPresentWindow", Shown("back", "frames 2", "back", "frames 2"));
        }

        [Fact]
        public void AGiftOverTheLimitIsRefusedAndStaysInTheInbox()
        {
            NewPlayerOnTheMap();
            StartAgainWith("{\"heart\": 99}");
            // At 99 hearts the first present is refused for the limit, both presents stay and
            // hearts remain 99.
            string s = Shown("click MapMainWindow.OnClick_Present", "frames 30", "click PresentListItem#1.OnClickItem", "frames 30");
            Assert.Contains("text [\"所持数をオーバーするため / 受け取ることができません\"]", s);
            Assert.Equal(2, Count(s, "[PresentListItem "));
            Assert.Contains("numHeart [\"99\"]", s);

            // A second tap before the first one's answer claims nothing more, and says so.
            s = Shown("click TextWindow.OnClick_OK", "frames 10", "click PresentListItem#2.OnClickItem", "click PresentListItem#2.OnClickItem", "frames 30");
            // The coin gift is claimed once and the second tap gets the refusal text, so coins end
            // at 1,100 and not 1,200.
            Assert.Equal(1, Count(s, "Contents [\"コイン × 100\"]"));
            Assert.Contains("text [\"所持数をオーバーするため / 受け取ることができません\"]", s);
            Assert.Contains("numCoin [\"1,100\"]", s);
        }

        [Fact]
        public void BottleMailIsAnsweredWithTheAutomaticLineButNeverEmpty()
        {
            NewPlayerOnTheMap();
            StartAgainWith("{" + Veteran + "}");
            // The restarted veteran first closes the web view and both login bonus windows, then
            // opens bottle mail and pages through its tutorial with two taps.
            string s = Shown("click WebViewWindow.OnClick_Close", "frames 30", "click MapLoginBonusWindow.OnClick_Close", "frames 30",
                "click MapLoginBonusDoneWindow.OnClick_Go", "frames 30", "click MapMainWindow.OnClick_BottleMail", "frames 30",
                "click PuzzleTutorialWindow.OnClick", "frames 10", "click PuzzleTutorialWindow.OnClick", "frames 30");
            Shows(s, "txtContents [\"はじめまして！ねこは元気ですか？\"]",
                "txtFromUser [\"ソラ\"]");

            s = Shown("click MapBottleMailWindow.OnClick_Reply", "frames 30", "click MapWriteMailWindow.OnClick_Send", "frames 10");
            // Sending with an empty field shows txtError, and the window stays open for the next
            // tap.
            Shows(s, "txtToUserName [\"宛先:ソラ\"]",
                "txtError [\"メッセージを入力してください\"]");
            // The automatic button fills the input field. The captured line must be part of the
            // first bottle-message sample from the master data.
            string line = Regex.Match(Shown("click MapWriteMailWindow.OnClick_Automatic"), "fieldContents \\[input \"(.*)\"\\]").Groups[1].Value;
            Assert.Contains(line, DataManager.Instance.GetDataList<MasterBottleMessageSample>()[0].master_bottle_message_sample);
            s = Shown("click MapWriteMailWindow.OnClick_Send", "frames 60");
            Assert.Contains("Contents [\"手紙を海に流したよ / 誰かに届くといいね\"]", s);

            s = Shown("click TextAndPictWindow.OnClick_OK", "frames 10", "click MapMainWindow.OnClick_BottleMail", "frames 30");
            Assert.Contains("txtDescription", s);
            // Reopened after the reply, the window shows its description and no reply button.
            Assert.DoesNotContain("btnReply", s);
        }

        [Fact]
        public void TheSmallEventPagesItsRewardsRanksThePlayersWithMedalsAndPlaysItsNextStage()
        {
            // Set before NewPlayer so that the event the Map opens is the small one.
            Player.Scenes.EventTypeDebug = EventType.SmallEvent;
            NewPlayerOnTheMap();
            string s = Shown("click MapMainWindow.OnClick_Event", "frames 30");
            Shows(s, "txtTitle [\"ちいさなイベント\"]",
                "m_TextClearState [\"0/1,000\"]",
                "m_EventBannar [picture 256x64]");
            // Two NextReward taps move from the first reward goal of 1,000 to 20,000, where the
            // button's label changes.
            s = Shown("click SmallEventWindow.OnClick_NextReward", "click SmallEventWindow.OnClick_NextReward");
            Shows(s, "m_TextClearState [\"0/20,000\"]",
                "txtButtonNextReward [\"戻る\"]");

            s = Shown("click SmallEventWindow.OnClick_Ranking", "frames 30");
            // Each pattern ties a name to its score and medal on consecutive dump lines. The top
            // three carry medals 1 to 3.
            Assert.Matches("txtName \\[\"ミナ\"\\]\\s+txtScore \\[\"8,000\"\\]\\s+medal1", s);
            Assert.Matches("txtName \\[\"ハル\"\\]\\s+txtScore \\[\"900\"\\]\\s+medal2", s);
            Assert.Matches("txtName \\[\"リク\"\\]\\s+txtScore \\[\"700\"\\]\\s+medal3", s);
            // Dragging from y 500 to 900 scrolls the ranking. After three seconds the dump shows
            // the player's own row, marked objMy, at rank 10 with an empty name and a score of 0.
            s = Shown("touch 320 500", "drag 320 700", "drag 320 900", "release 320 900", "wait 3");
            Assert.Matches("txtRank \\[\"10位\"\\]\\s+txtName \\[\"\"\\]\\s+txtScore \\[\"0\"\\]\\s+objMy\\s+medal3", s);
            s = Shown("click EventRankingWindow.OnClick_Reward", "frames 10");
            Assert.Contains("m_TextRank [\"2位～3位\"]", s);

            s = Shown("click EventRankingRewardWindow.OnClick_Close", "click EventRankingWindow.OnClick_Close", "click SmallEventWindow.OnClick_Play", "frames 30");
            // Play on the small event opens stage 2001 in the stage window.
            Assert.Contains("txtStageID [\"ステージ 2001\"]", s);
        }

        [Fact]
        public void ABigEventsPlayOpensItsNextStage_ALockedPastOneIsJoinedForCoinsAndPlayedWithItsBannerCached()
        {
            // Without the debug type set, the Map's event is the big one.
            NewPlayerOnTheMap();
            string s = Shown("click MapMainWindow.OnClick_Event", "frames 30");
            Assert.Contains("txtTitle [\"おおきなイベント\"]", s);
            // A single back closes the event window.
            Assert.DoesNotContain("[BigEventWindow]", Shown("back", "frames 2"));
            s = Shown("click MapMainWindow.OnClick_Event", "frames 30", "click BigEventWindow.OnClick_Play", "frames 30");
            // Play on the current big event opens stage 2004.
            Assert.Contains("txtStageID [\"ステージ 2004\"]", s);

            s = Shown("click MapStageWindiow.OnClick_Close", "click MapMainWindow.OnClick_Menu", "frames 10",
                "click MapMenuWindow.OnClick_Event", "frames 30");
            // The past-event list shows one locked banner and one cleared, covered banner, and the
            // banner image is saved under DataPath/img.
            Assert.Matches("m_Bannar \\[picture 256x64\\]\\s+m_IconLock", s);
            Assert.Matches("m_Bannar \\[picture 256x64\\]\\s+m_MessageCrear\\s+m_Cover", s);
            Assert.True(File.Exists(Path.Combine(DataPath, "img", "event_banner_0003.png")));

            s = Shown("click PastEventListItem#2.OnClick_Item", "frames 30");
            // Tapping the cleared event opens no event window.
            Assert.DoesNotContain("EventWindow(Clone) [BigEventWindow]", s);
            s = Shown("click PastEventListItem#1.OnClick_Item", "frames 30");
            Shows(s, "txtTitle [\"むかしのイベント\"]",
                "txtButtonPlay [\"200コインで参加する\"]");
            s = Shown("click BigEventWindow.OnClick_Play", "frames 30");
            // Joining the locked past event costs 200 coins, from 1000 to 800, and confirms it
            // with a text window.
            Shows(s, "title [\"イベント参加\"]",
                "numCoin [\"800\"]");

            // Counts the image downloads so far. Reopening the list below must not add any.
            int downloads = Server.Requests.Count(r => r.StartsWith("img/"));
            s = Shown("click TextWindow.OnClick_OK", "frames 30", "click BigEventWindow.OnClick_Play", "frames 30");
            Assert.Contains("txtStageID [\"ステージ 2007\"]", s);
            s = Shown("click MapStageWindiow.OnClick_Close", "frames 10", "click MapMenuWindow.OnClick_Event", "frames 30");
            // After the join, both banners show and neither one is locked.
            Assert.Equal(2, Count(s, "m_Bannar [picture 256x64]"));
            Assert.DoesNotContain("m_IconLock", s);
            Assert.Equal(downloads, Server.Requests.Count(r => r.StartsWith("img/")));
            s = Shown("back", "frames 2", "back", "frames 2");
            // Two backs close the past-event list and then the menu.
            Assert.DoesNotContain("PastEventWindow", s);
            Assert.DoesNotContain("MapMenuWindow", s);
        }

        [Fact]
        public void TheLoginBonusTurnsAPickedBlankIntoAPrizeTellsItAndOpensTheNextBonus()
        {
            NewPlayerOnTheMap();
            // Queues one bonus of type 1 with two picks for today on top of the veteran record.
            // The date is written in the sortable yyyy-MM-ddTHH:mm:ss form.
            StartAgainWith("{" + Veteran + ", \"bonuses\": [{\"bonus_type\": 1, \"picks\": 2, \"day\": \"" + DateTime.Today.ToString("s") + "\"}]}");
            Run("click WebViewWindow.OnClick_Close", "frames 30");
            MapLoginBonusWindow window = UnityEngine.Object.FindObjectOfType<MapLoginBonusWindow>();
            // The private m_Parameter field holds the bonus result list, read by reflection to
            // learn which box holds the prize.
            var para = (ToLoginBonusWindowPara)typeof(MapLoginBonusWindow).GetField("m_Parameter", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window);
            // Boxes are numbered 0 to 2 here and 1 to 3 in the dump. With the prize in box 2,
            // blank is (2 + 1) % 3 = 0, dumped as box1.
            int prize = para.BonusData.result_list.FindIndex(r => r.is_present), blank = (prize + 1) % 3;
            // Captures the prize box's sprite name before any pick is made.
            string sprite = Regex.Match(Shown(), "box" + (prize + 1) + " \\[Animator\\]\\s+Item_Sprite \\[(sprite \\w+)\\]").Groups[1].Value;

            string s = Shown("click MapLoginBonusWindow.OnClick_item " + blank, "wait 3");
            // The picked blank box now shows the prize sprite followed by Effect. The [^b]* part
            // stops the match from running past any letter b, such as the next box name.
            Assert.Matches("box" + (blank + 1) + " \\[Animator\\]\\s+Item_Sprite \\[" + sprite + "\\][^b]*Effect", s);
            Assert.Contains("objsDone", s);
            s = Shown("click MapLoginBonusWindow.OnClick_Close", "frames 30");
            // Closing shows the done window with a comment ending in GET!.
            Assert.Matches("txtComment \\[\".+GET!\"\\]", s);

            s = Shown("click MapLoginBonusDoneWindow.OnClick_Go", "frames 30");
            // Go opens the next queued login bonus window.
            Assert.Contains("[MapLoginBonusWindow]", s);
            // This bonus's two picks go to boxes 0 and 1. Once both done windows are passed, no
            // login bonus window remains.
            s = Shown("click MapLoginBonusWindow.OnClick_item 0", "click MapLoginBonusWindow.OnClick_item 1", "wait 3", "click MapLoginBonusWindow.OnClick_Close",
                "frames 30", "click MapLoginBonusDoneWindow.OnClick_Go", "frames 30", "click MapLoginBonusDoneWindow.OnClick_Go", "frames 30");
            Assert.DoesNotContain("LoginBonus", s);
            // The Map's main window is back in the state where it can open windows.
            Assert.Equal(MapMainWindow.State.CanOpenWindow, UnityEngine.Object.FindObjectOfType<MapMainWindow>().StateMain);
        }
    }
}
