/*
 * Drives the client through the Map scene's windows by sending text commands through Run and then
 * reading a text dump of the screen to check what it shows. Each test starts from a fresh player
 * made in the constructor. Tests that need a later game state edit the server-side PlayerState
 * through Me and then call LogInAgain so that the client loads it. Results are checked three ways:
 * on the screen dump, in the client's UserInfo, and in the server's state and request log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using GameServer;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// The map's windows (menu, options, profile, cats, collections, tasks, stage window, a cat's early return,
    /// support, review, scrolling lists), each from a new player on the Map as the player's commands reach them.
    /// </summary>
    public class MapWindowTests : Play
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own new player, and
        /// the 20-second wait lets the Map finish loading before the first command.
        /// </summary>
        public MapWindowTests()
        {
            NewPlayer();
            Run("wait 20");
        }

        string ScreenNow()
        {
            // The builder is cleared before the new dump so that the returned text comes from this
            // dump alone. Otherwise text left from an earlier screen could satisfy a Contains or
            // make a DoesNotContain fail.
            Screen.GetStringBuilder().Clear();
            Run("screen");
            return Screen.ToString();
        }

        static UserInfo User
        {
            // This is the client's copy of the user. Tests compare it with Me, which is the
            // server's copy, to show that a change reached both sides.
            get { return DataManager.Instance.GetData<UserInfo>(); }
        }

        /// <summary>The player as the server keeps it, to set up what a new player would take long to reach;
        /// logging in again brings it to the game.</summary>
        PlayerState Me
        {
            get
            {
                // Reads the private players field of Game by reflection. Single() throws unless
                // the server holds exactly one player, which is the case here because the
                // constructor creates only one.
                Dictionary<string, PlayerState> players = (Dictionary<string, PlayerState>)typeof(Game)
                    .GetField("players", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Server.Game);
                return players.Values.Single();
            }
        }

        void LogInAgain()
        {
            // Goes back to the Title scene and starts again, which makes the client fetch the
            // player anew. Without this, edits made through Me would not show on the client.
            Run("scene Title", "frames 60", "click TitleMainWindow.OnClick_Start", "wait 20");
        }

        [Fact]
        public void TheMenuOpensItsWindowsAndClosesOnItsButtonAndTheBackKey()
        {
            // The support window shows the coin balance. A new player has 1000 free coins and no
            // paid ones.
            Run("click MapMainWindow.OnClick_Menu", "frames 5", "click MapMenuWindow.OnClick_Support", "frames 5");
            Assert.Contains("txtCoinInfo [\"無償コイン　1000 / 有償コイン　0\"]", ScreenNow());
            Run("click MapSupportWindow.OnClick_Conect", "frames 5");
            // The support link carries the player's encrypted user id as its uid parameter.
            Assert.Contains("support?uid=" + User.crypted_user_id, ScreenNow());
            // The first back closes the support page and the second closes the support window. The
            // menu stays open, so Options can be clicked next.
            Run("back", "back", "frames 5", "click MapMenuWindow.OnClick_Option", "frames 5");
            Assert.DoesNotContain("MapSupportWindow", ScreenNow());
            // The sliders start at the kept volumes; moving one sets SoundManager's.
            Run("slide MapOptionWindow.m_BGM 0.3", "slide MapOptionWindow.m_Voice 0.6");
            Assert.Equal(0.3f, SoundManager.Instance.BGMVolume);
            Assert.Equal(0.6f, SoundManager.Instance.VoiceVolume);
            // The options window is closed and opened again to show that the slider reads back the
            // kept volume of 0.3.
            Run("back", "frames 5", "click MapMenuWindow.OnClick_Option", "frames 5");
            Assert.Contains("m_BGM [slider 0.3]", ScreenNow());
            // Closing the options window leaves the menu open, and back then closes the menu as
            // well.
            Run("click MapOptionWindow.OnClick_Close", "frames 5", "back", "frames 5");
            Assert.DoesNotContain("MapMenuWindow", ScreenNow());
        }
        [Fact]
        public void RenamingRefusesAnEmptyNameAndShowsTheNewNameOnTheProfileAndTheCatDetail()
        {
            // Done is clicked with nothing typed into the input field.
            Run("click MapMainWindow.OnClick_Menu", "frames 5", "click MapMenuWindow.OnClick_Profile", "frames 5",
                "click MapProfileWindow.OnClick_ChangeName", "frames 5", "click MapChangeNameWindow.OnClick_Done", "frames 5");
            // With an empty name, the change-name window stays open and no profile update is sent.
            Assert.Contains("MapChangeNameWindow", ScreenNow());
            Assert.DoesNotContain(Server.Requests, r => r.Contains("user_profile_update"));
            Run("type MapChangeNameWindow.inputField たろう", "click MapChangeNameWindow.OnClick_Done", "wait 1");
            string screen = ScreenNow();
            // The new name shows both on the profile's txtUserName and in txtName. The server's
            // user_name then holds it too.
            Assert.Contains("txtUserName [\"たろう\"]", screen);
            Assert.Contains("txtName [\"たろう\"]", screen);
            Assert.Equal("たろう", Me.user_name);

            // Closing the done window and going back twice returns to the Map, and the first cat's
            // rename starts from its detail window.
            Run("click MapChangeNameDoneWindow.OnClick_Close", "back", "back", "frames 5", "click MapMainWindow.OnClick_CatInfo", "frames 5",
                "click CatListItem.OnClick_Item", "frames 5", "click MapCatDetailWindow.OnClick_ChangeName", "frames 5",
                "click MapChangeNameWindow.OnClick_Default");
            // Default fills the input with the cat's current name, シロ.
            Assert.Contains("input \"シロ\"", ScreenNow());
            Run("type MapChangeNameWindow.inputField しろすけ", "click MapChangeNameWindow.OnClick_Done", "wait 1");
            screen = ScreenNow();
            Assert.Contains("text [\"名前を変更したよ！\"]", screen);
            Assert.Contains("txtName [\"しろすけ\"]", screen);
            Assert.Contains("m_Name [\"しろすけ\"]", screen);
            // The cat's new name shows in the rename result and on the cat detail window, and the
            // server's first cat is renamed.
            Assert.Equal("しろすけ", Me.cats[0].name);
        }

        [Fact]
        public void BuyingACatTakesItsCoinsAndPlaysItsStoryAndTooFewCoinsLeadToTheCoinShop()
        {
            // In the cat guide, the icon of a cat the player does not own is drawn tinted.
            Run("click MapMainWindow.OnClick_CatInfo", "frames 5", "click MapCatInfoWindow.OnClick_CatGuide", "frames 5");
            Assert.Contains("m_Icon [icon_cat_005 tinted", ScreenNow());
            // CatListItem#4 opens an unowned cat. Its TryGet button leads to the goods window,
            // whose prices include 5000.
            Run("click CatListItem#4.OnClick_Item", "frames 5", "click MapCatDetailWindow.OnClick_TryGet", "frames 5");
            string screen = ScreenNow();
            Assert.Contains("CatGoodsWindow", screen);
            Assert.Contains("m_Price [\"5000\"]", screen);
            // Too few coins for トラ: nothing is sent, the coin shop is offered (its first step asks the age).
            Run("click CatGoodsItem#3.OnClick_Item", "frames 5", "click CatGoodsConfirmWindow.OnClick_Buy", "frames 5");
            Assert.Contains("text [\"コインが不足しています / コインを購入しますか\"]", ScreenNow());
            Run("click TextWindow.OnClick_OK", "frames 5");
            Assert.Contains("title [\"コイン購入初回確認\"]", ScreenNow());
            Assert.DoesNotContain(Server.Requests, r => r.Contains("payment_character"));

            // The item-shop windows are closed, and item #1 is bought. Its price fits within the
            // 1000 coins.
            Run("click TextWindow.OnClick_Close", "frames 5", "click CatGoodsConfirmWindow.OnClick_Close", "frames 5",
                "click CatGoodsItem#1.OnClick_Item", "frames 5", "click CatGoodsConfirmWindow.OnClick_Buy", "frames 5");
            screen = ScreenNow();
            Assert.Contains("text [\"新しい猫がやってきたよ\"]", screen);
            Assert.Contains("btnBuy [not interactable]", screen);
            Assert.Contains("txtButton [\"購入済み\"]", screen);
            Assert.Contains("m_Name [\"クロ\"]", screen);
            // The balance drops from 1000 to 700. The buy button turns non-interactable and reads
            // as bought.
            Assert.Equal(700, User.coin);
            // After OK and a 3-second wait, the cat info window is gone and the new cat's story
            // message is on screen.
            Run("click TextWindow.OnClick_OK", "wait 3");
            screen = ScreenNow();
            Assert.DoesNotContain("MapCatInfoWindow", screen);
            Assert.Contains("MessageText [\"クロがやってきた。\"]", screen);
        }

        [Fact]
        public void ACatIsCalledBackFromItsAdventureAndMadeToAppearEachForItsCoins()
        {
            // With release_end two hours ahead and a found object set, the first cat counts as
            // away. Its detail then offers an early return for 100 coins.
            Me.cats[0].release_end = DateTime.Now.AddHours(2);
            Me.cats[0].found = new Obj(240, 5, 1);
            LogInAgain();
            Run("click MapMainWindow.OnClick_CatInfo", "frames 5", "click CatListItem.OnClick_Item", "frames 5");
            string screen = ScreenNow();
            Assert.Contains("txtStatus [\"ステキなものを探してるみたい\"]", screen);
            Assert.Contains("txtCost [\"100\"]", screen);
            // The countdown reads 01:59 rather than 02:00 because some time passes during
            // LogInAgain before the detail window opens.
            Assert.Contains("txtReturnTime [\"あと01:59で帰還\"]", screen);
            Run("click MapCatDetailWindow.OnClick_Return", "wait 1");
            screen = ScreenNow();
            Assert.Contains("Title [\"アイテム発見！\"]", screen);
            Assert.Contains("シロが見つけてきたよ / 古い鍵", screen);
            Assert.Contains("txtStatus [\"近くにいるよ\"]", screen);
            // The early return costs 100 coins, so the balance goes from 1000 to 900. The found
            // object is shown, 5 is added to the server's collections, and the cat is back nearby.
            Assert.Equal(900, User.coin);
            Assert.Contains(5, Me.collections);

            // With appear_end set one hour ahead, the cat is hidden. The same Return button now
            // makes it appear.
            Me.cats[0].appear_end = DateTime.Now.AddHours(1);
            LogInAgain();
            Run("click MapMainWindow.OnClick_CatInfo", "frames 5", "click CatListItem.OnClick_Item", "frames 5");
            Assert.Contains("txtStatus [\"姿が見えないよ\"]", ScreenNow());
            Run("click MapCatDetailWindow.OnClick_Return", "wait 1");
            screen = ScreenNow();
            Assert.Contains("title [\"見つかったよ!\"]", screen);
            Assert.Contains("txtStatus [\"近くにいるよ\"]", screen);
            // Making the cat appear costs 50 coins, taking the balance from 900 to 850.
            Assert.Equal(850, User.coin);
        }

        [Fact]
        public void AnUnownedCatsDetailStaysOpenWhenTheCatsAreFetchedAgain()
        {
            // The owned cat's adventure ends 60 seconds after this line.
            Me.cats[0].release_end = DateTime.Now.AddSeconds(60);
            LogInAgain();
            Run("click MapMainWindow.OnClick_CatInfo", "frames 5", "click MapCatInfoWindow.OnClick_CatGuide", "frames 5",
                "click CatListItem#4.OnClick_Item", "frames 5");
            // The character_list requests are counted before the wait. After 60 seconds the
            // adventure's end causes exactly one more fetch, and the detail of unowned cat #4
            // stays on screen through it.
            int fetched = Server.Requests.Count(r => r.Contains("character_list"));
            Run("wait 60");
            Assert.Equal(fetched + 1, Server.Requests.Count(r => r.Contains("character_list")));
            Assert.Contains("MapCatDetailWindow", ScreenNow());
        }

        [Fact]
        public void CoinChecksStopThePurchaseBeforeAnythingIsSent()
        {
            // The free coin balance is set to 30, below every price reached below. The stage, item
            // and tutorial settings are the same as in the booster test, so that the color bomb
            // can be bought.
            Me.free_coin = 30;
            Me.cats[0].release_end = DateTime.Now.AddHours(2);
            Me.stages[1] = 9;
            Me.items[2] = 0;
            Me.tutorials.Remove(2);
            LogInAgain();
            // The first check: an early return costs 100, more than the 30 coins held, so a
            // coin-shortage window opens.
            Run("click MapMainWindow.OnClick_CatInfo", "frames 5", "click CatListItem.OnClick_Item", "frames 5",
                "click MapCatDetailWindow.OnClick_Return", "frames 5");
            Assert.Contains("title [\"コインが足りない！\"]", ScreenNow());
            // The second check: buying the cat goods item #1 shows the prompt to buy coins.
            Run("click TextWindow.OnClick_Close", "frames 5", "back", "frames 5", "click MapCatInfoWindow.OnClick_CatGoods", "frames 5",
                "click CatGoodsItem#1.OnClick_Item", "frames 5", "click CatGoodsConfirmWindow.OnClick_Buy", "frames 5");
            Assert.Contains("text [\"コインが不足しています / コインを購入しますか\"]", ScreenNow());
            // The third check: buying a color bomb at 100 coins shows that there are not enough
            // coins.
            Run("click TextWindow.OnClick_Close", "back", "back", "back", "frames 5", "click MapMainWindow.OnClick_Puzzle", "frames 5",
                "click MapStageWindiow.OnClick_SelectItemColorBomb", "frames 5", "click ItemPurchaseWindow.OnClick_Buy", "frames 5");
            Assert.Contains("text [\"コインが足りません\"]", ScreenNow());
            // None of the three purchase requests is sent, and the server's free coin stays at 30.
            Assert.DoesNotContain(Server.Requests, r => r.Contains("character_release_end") || r.Contains("payment_character") || r.Contains("payment_item"));
            Assert.Equal(30, Me.free_coin);
        }

        [Fact]
        public void BadgesAreSetAndUnsetAndShowOnTheProfile()
        {
            Run("click MapMainWindow.OnClick_Menu", "frames 5", "click MapMenuWindow.OnClick_Profile", "frames 5",
                "click MapProfileWindow.OnClick_ChangeBatch", "frames 5");
            string screen = ScreenNow();
            // A new player has no badge set, so btnBatch on the profile cannot be pressed.
            Assert.Contains("btnBatch [not interactable]", screen);
            Assert.Contains("m_Icon [canbatch_0002 tinted", screen);
            Run("click CollectionListItem#2.OnClick_Item", "frames 5");
            // Badge #2 is not yet earned. Its name shows as ??? and there is no set button.
            Assert.Contains("nameCollection [\"???\"]", ScreenNow());
            Assert.DoesNotContain("btnSet", ScreenNow());
            Run("click CollectionDetailWindow.OnClick_Close", "frames 5", "click CollectionListItem#1.OnClick_Item", "frames 5",
                "click CollectionDetailWindow.OnClick_Set", "frames 5");
            screen = ScreenNow();
            Assert.Contains("text [\"はじめの一歩を / セットしました\"]", screen);
            Assert.Contains("txtBtnSet [\"はずす\"]", screen);
            Assert.Contains("m_SetMark", screen);
            // Setting badge #1 makes canbatch_id 1 and changes the button to the unset label.
            Assert.Equal(1, Me.canbatch_id);
            Run("click TextWindow.OnClick_OK", "frames 5", "back", "frames 5", "back", "frames 5");
            // After going back to the profile, the set badge shows as imageBatch.
            Assert.Contains("imageBatch [canbatch_0001]", ScreenNow());

            // Switch 2 shows the second tab of the collection window, whose icons are treasures.
            Run("click MapProfileWindow.OnClick_ChangeBatch", "frames 5", "click CollectionWindow.OnClick_Switch 2", "frames 5");
            Assert.Contains("m_Icon [treasure_001]", ScreenNow());
            // Pressing Set again on badge #1, which is already set, unsets it. canbatch_id returns
            // to 0 and imageBatch leaves the profile.
            Run("click CollectionWindow.OnClick_Switch 1", "frames 5", "click CollectionListItem#1.OnClick_Item", "frames 5",
                "click CollectionDetailWindow.OnClick_Set", "frames 5");
            Assert.Contains("text [\"はじめの一歩を / はずしました\"]", ScreenNow());
            Assert.Equal(0, Me.canbatch_id);
            Run("click TextWindow.OnClick_OK", "frames 5", "back", "frames 5", "back", "frames 5");
            Assert.DoesNotContain("imageBatch", ScreenNow());
        }

        [Fact]
        public void TasksStartTheirStoriesForStarsAndOneThatCannotStartLeadsToItsStage()
        {
            // The first (tutorial) task costs nothing; starting it ends the tutorial that points at it.
            Run("click MapMainWindow.OnClick_Task", "frames 5");
            Assert.Contains("m_TaskName [\"小川沿いに花を植える\"]", ScreenNow());
            Run("click MainTaskListItem.OnClick_Item", "wait 3");
            Assert.Contains("MessageText", ScreenNow());
            // Tutorial 4 is removed from the server's list, and main_task moves on to 2.
            Assert.DoesNotContain(4, Me.tutorials);
            Assert.Equal(2, Me.main_task);

            // With main_task 3 and a second cat owned, the next task is the one with クロ. It needs
            // 2 stars, but only 1 is held.
            Me.main_task = 3;
            Me.star = 1;
            Me.tutorials.Remove(2);
            Me.cats.Add(new Cat { id = 2, name = "クロ" });
            LogInAgain();
            Run("click MapMainWindow.OnClick_Task", "frames 5");
            string screen = ScreenNow();
            Assert.Contains("m_numStar [\"2\"]", screen);
            Assert.Contains("m_TaskName [\"クロと浜辺を歩く\"]", screen);
            // Two stars short: the star-shortage window, then the stage to earn them.
            Run("click MainTaskListItem.OnClick_Item", "frames 5", "click MapStarShortageWindow.OnClick_Continue", "frames 5");
            screen = ScreenNow();
            Assert.DoesNotContain("MapTaskWindow", screen);
            Assert.Contains("txtStageID [\"ステージ 1\"]", screen);
            // The play-with-the-cat task cannot start before its time puzzle is won: it opens the time puzzle, the
            // first time after its tutorial.
            Run("click MapStageWindiow.OnClick_Close", "frames 5", "click MapMainWindow.OnClick_Task", "frames 5",
                "click TaskListItem#3.OnClick_Item", "frames 5");
            Assert.Contains("Text [\"ネコがおでかけから帰ってきた！\"]", ScreenNow());
            Run("click PuzzleTutorialWindow.OnClick", "click PuzzleTutorialWindow.OnClick", "wait 1");
            screen = ScreenNow();
            Assert.Contains("txtStageID [\"猫と遊ぶ\"]", screen);
            Assert.Contains("txtTurn [\"制限時間 60秒\"]", screen);
            // TaskListItem#2 can start with the single star held. Its story plays, and the star
            // count falls from 1 to 0 on both the server and the client.
            Run("click MapStageWindiow.OnClick_Close", "frames 5", "click MapMainWindow.OnClick_Task", "frames 5",
                "click TaskListItem#2.OnClick_Item", "wait 3");
            Assert.Contains("MessageText", ScreenNow());
            Assert.Equal(0, Me.star);
            Assert.Equal(0, User.star);
        }

        [Fact]
        public void GoSpendsAHeartOnTheWayToThePuzzleAndWithoutHeartsOpensTheHeartShortage()
        {
            // With no hearts, GO opens the heart-shortage window and no puzzle_start request is
            // sent.
            Me.heart = 0;
            LogInAgain();
            Run("click MapMainWindow.OnClick_Puzzle", "frames 5", "click MapStageWindiow.OnClick_GO", "frames 5");
            Assert.Contains("MapHeartShortageWindow", ScreenNow());
            Assert.DoesNotContain(Server.Requests, r => r.Contains("puzzle_start"));

            Me.heart = 5;
            LogInAgain();
            Run("click MapMainWindow.OnClick_Puzzle", "frames 5");
            string screen = ScreenNow();
            Assert.Contains("txtStageID [\"ステージ 1\"]", screen);
            Assert.Contains("txtTurn [\"20ターン\"]", screen);
            // With 5 hearts, stage 1 shows a 20-turn limit.
            Assert.Contains("text [\"10\"]", screen);
            Run("click MapStageWindiow.OnClick_GO", "frames 5");
            // GO sends the puzzle start, item use and item list together as one request. The heart
            // count goes from 5 to 4 on both the client and the server.
            Assert.Contains(Server.Requests, r => r.Contains("api0=puzzle_start&api1=item_use_multi&api2=item_list"));
            Assert.Equal(4, User.heart);
            Assert.Equal(4, Me.heart);
            Run("wait 3");
            // After a 3-second wait, the active scene is Puzzle.
            Assert.Equal("Puzzle", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void BoostersAreToggledBoughtWhenNoneAreLeftAndUsedByGo()
        {
            // Stage 9 with tutorial 2 removed unlocks the item buttons. items[2] is set to 0 so
            // that there are no color bombs left.
            Me.stages[1] = 9;
            Me.items[2] = 0;
            Me.tutorials.Remove(2);
            LogInAgain();
            // The hammer is selected, and the area bomb is selected and then deselected. That
            // leaves one entry in SelectItems and the area bomb's select mark not drawn.
            Run("click MapMainWindow.OnClick_Puzzle", "frames 5", "click MapStageWindiow.OnClick_SelectItemHammer",
                "click MapStageWindiow.OnClick_SelectItemAreaBomb", "click MapStageWindiow.OnClick_SelectItemAreaBomb", "frames 5");
            string screen = ScreenNow();
            Assert.Contains("selectAreaBomb [not drawn]", screen);
            Assert.DoesNotContain("selectHammer [not drawn]", screen);
            Assert.Equal(new List<Item> { Item.SkillGaugeMax }, DataManager.Instance.MapToPuzzleData.SelectItems);
            // With none left, the color bomb opens the purchase window, which offers 3 for 100
            // coins.
            Run("click MapStageWindiow.OnClick_SelectItemColorBomb", "frames 5");
            screen = ScreenNow();
            Assert.Contains("itemCount [\"x3\"]", screen);
            Assert.Contains("itemValue [\"100\"]", screen);
            // The purchase takes the balance from 1000 to 900 and sets the server's items[2] from
            // 0 to 3.
            Run("click ItemPurchaseWindow.OnClick_Buy", "wait 1", "click TextWindow.OnClick_OK", "frames 5");
            Assert.Contains("item1Count [\"3\"]", ScreenNow());
            Assert.Equal(900, User.coin);
            Assert.Equal(3, Me.items[2]);
            // After GO, the server's items[1] is 1 and items[2] is still 3.
            Run("click MapStageWindiow.OnClick_GO", "frames 5");
            Assert.Equal(1, Me.items[1]);
            Assert.Equal(3, Me.items[2]);
        }

        [Fact]
        public void ItemButtonsStayLockedUntilTheirTutorialStageAndTheFirstStageCannotBeLeft()
        {
            // For a new player, back on the stage window does not close it. It shows the
            // unfinished-tutorial text, and the close button and item buttons are locked with no
            // item counts shown.
            Run("click MapMainWindow.OnClick_Puzzle", "frames 5", "back", "frames 5");
            string screen = ScreenNow();
            Assert.Contains("text [\"あと少しで / チュートリアル完了です / ゲームを進めてみましょう\"]", screen);
            Assert.Contains("btnClose [not interactable]", screen);
            Assert.Contains("btnColorBomb [not interactable]", screen);
            Assert.Contains("btnHammer [not interactable]", screen);
            Assert.DoesNotContain("item1Count", screen);

            // The 3-second wait lets the tutorial text go before the player state is changed.
            Run("wait 3");
            // A player at stage 6 is past the first tutorials (1 to 4); those of the items come after them.
            Me.stages[1] = 6;
            Me.tutorials.RemoveAll(t => t <= 4);
            LogInAgain();
            Run("click MapMainWindow.OnClick_Puzzle", "frames 5");
            screen = ScreenNow();
            Assert.Contains("item1Count", screen);
            Assert.Contains("btnLineBomb [not interactable]", screen);
            Assert.Contains("btnHammer [not interactable]", screen);
            // At stage 6, only the color bomb is open, its tutorial prompt is shown, and the line
            // bomb and hammer stay locked.
            Assert.Contains("Text [\"カラーボムを選んで / パズルを始めよう！\"]", screen);

            // At stage 9, no button on the stage window is locked.
            Me.stages[1] = 9;
            LogInAgain();
            Run("click MapMainWindow.OnClick_Puzzle", "frames 5");
            Assert.DoesNotContain("not interactable", ScreenNow());
        }

        [Fact]
        public void ACatOnAnAdventureReturnsEarlyWithWhatItFound()
        {
            // The return time is formatted as a date string, the form that PuzzleFinish.Chara
            // takes for release_end_date.
            string back = DateTime.Now.AddHours(2).ToString("yyyy-MM-dd HH:mm:ss");
            Me.cats[0].release_end = DateTime.Now.AddHours(2);
            Me.cats[0].found = new Obj(210, 4, 1);
            LogInAgain();
            // The finish data mimics a puzzle that has just ended with cat 1 released.
            // ShowGoAdventure builds the adventure window from it.
            DataManager.Instance.PuzzleToMapData.FinishData = new PuzzleFinish { chara = new PuzzleFinish.Chara { chara_id = 1, is_released = true, release_end_date = back } };
            Run("click MapManager.ShowGoAdventure", "frames 5");
            string screen = ScreenNow();
            Assert.Contains("txtLimit [\"あと01:59で帰還\"]", screen);
            Assert.Contains("txtCost [\"100\"]", screen);
            Run("click MapStartAdventureWindow.OnClick_Return", "wait 1");
            screen = ScreenNow();
            Assert.Contains("Title [\"アイテム発見！\"]", screen);
            Assert.Contains("シロが見つけてきたよ / スコップ × 1", screen);
            // The early return costs 100 coins, taking the balance from 1000 to 900. The found
            // item is added, bringing the server's items[4] to 2.
            Assert.Equal(2, Me.items[4]);
            Assert.Equal(900, User.coin);
        }

        [Fact]
        public void TheReviewWindowKeepsTheChoiceAndAsksNoMoreOnceAnswered()
        {
            // Android is set first so that the review request runs its Android path and opens a
            // market link.
            Application.platform = RuntimePlatform.Android;
            PuzzleToMapData back = DataManager.Instance.PtMData;
            // The finish data reports stage 3 as won, which is the state in which ReviewRequest is
            // called.
            back.FinishData = new PuzzleFinish();
            back.IsWin = true;
            back.LastStageID = 3;
            Run("click MapManager.ReviewRequest", "frames 5", "click TextWindow.OnClick_OK", "frames 5", "click MapCerberusWindow.OnSkip", "frames 5");
            // Skipping keeps the status at UnSubmit, so the second request below asks again.
            Assert.Equal(REVIEW_TYPE.UnSubmit, LocalData.ReviewStatus);
            Run("click MapManager.ReviewRequest", "frames 5", "click TextWindow.OnClick_OK", "frames 5", "click MapCerberusWindow.OnReview", "frames 5");
            // The platform is restored before the asserts, so a failing assert cannot leave it as
            // Android.
            Application.platform = RuntimePlatform.LinuxPlayer;
            Assert.Equal(REVIEW_TYPE.COMMIT, LocalData.ReviewStatus);
            // Choosing Review sets COMMIT and opens the store page for the app's identifier.
            Assert.Equal("market://details?id=" + Application.identifier, Application.OpenedUrls[Application.OpenedUrls.Count - 1]);
            Run("click MapManager.ReviewRequest", "frames 5");
            // Once the status is COMMIT, a further request does not show the question.
            Assert.DoesNotContain("ご質問", ScreenNow());
        }

        [Fact]
        public void AScrollingListReusesItsRowsAndATapReachesItsWindow()
        {
            // A tap on the second present's row claims it.
            Run("click MapMainWindow.OnClick_Present", "wait 1", "click PresentListItem#2.OnClickItem", "wait 1");
            Assert.Contains("Contents [\"コイン × 100\"]", ScreenNow());
            // After the claim, one present is still unclaimed on the server.
            Assert.Equal(1, Me.presents.Count(x => x.status == 0));

            // Cat #6's TryGet leads to a small event window, whose ranking holds the scrolling
            // list tested below.
            Run("click TextAndPictWindow.OnClick_OK", "click MapPresentWindow.OnClick_Close", "frames 5", "click MapMainWindow.OnClick_CatInfo", "frames 5",
                "click MapCatInfoWindow.OnClick_CatGuide", "frames 5", "click CatListItem#6.OnClick_Item", "frames 5",
                "click MapCatDetailWindow.OnClick_TryGet", "wait 2", "click SmallEventWindow.OnClick_Ranking", "wait 2");
            // The list starts with 7 row objects, the first showing data 0 at the top.
            Assert.Equal(7, Object.FindObjectsOfType<RankingListItem>().Length);
            Assert.Contains("RankingListItem of data 0 at y 0]", ScreenNow());
            // Dragged up: the rows that leave the top come back at the bottom with the data further down.
            Run("touch 320 300", "drag 320 340", "drag 320 380", "release 320 380", "wait 3");
            string screen = ScreenNow();
            // The number of row objects is still 7, and a row now shows data 9, ranked 10th.
            Assert.Equal(7, Object.FindObjectsOfType<RankingListItem>().Length);
            Assert.Contains("RankingListItem of data 9 at y -494]", screen);
            Assert.Contains("txtRank [\"10位\"]", screen);
            Assert.DoesNotContain("data 0 at", screen);

            // A slow drag comes to rest: the rows stay where it left them.
            Func<string> rows = () => string.Join(" ", Regex.Matches(ScreenNow(), @"RankingListItem of data \d+ at y \S+"));
            // This drag moves only 2.6 pixels in total. The list should come to rest rather than
            // keep scrolling.
            Run("touch 320 301.3", "drag 320 300", "drag 320 298.7", "release 320 298.7", "wait 1");
            string rested = rows();
            Run("wait 1");
            Assert.Equal(rested, rows());
        }
    }
}
