/*
 * Drives the game through script commands and direct Connections requests, then checks the active
 * scene, the records cached in DataManager, the last response state and the dumped screen text.
 * InScene runs frames until a scene is active, and Refresh re-reads user_info so a test sees the
 * server's record rather than the game's cached copy. Most tests make their player first with
 * NewPlayer or NewPlayerByRequest. The unknown-player test starts the server and the Title itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    /// <summary>The game against the server stand-in: a new player's way to the Map, and the server's rules
    /// as the game's own requests meet them.</summary>
    public class ServerTests : Play
    {
        bool InScene(string name, int frames)
        {
            // Returns true as soon as the scene name matches within the frame budget, and false if
            // the budget runs out first.
            return Engine.RunUntil(() => SceneManager.GetActiveScene().name == name, frames);
        }

        [Fact]
        public void ANewPlayerReachesTheMapAndTheNextStartLogsTheSamePlayerIn()
        {
            NewPlayer();
            Assert.True(InScene("Loading", 300));
            Assert.True(InScene("Map", 900));
            UserInfo user = DataManager.Instance.GetData<UserInfo>();
            // The values are checked in the order heart, coin, star, sex.
            Assert.Equal(new[] { 5, 1000, 3, 1 }, new[] { user.heart, user.coin, user.star, user.sex });
            Assert.Equal(CryptographicProtection.UserId, user.user_id.ToString());

            StartAgain();
            Assert.True(InScene("Map", 900));
            Assert.Equal(user.user_id, DataManager.Instance.GetData<UserInfo>().user_id);
        }

        /// <summary>A player made as the sex-select window makes one, logged in with user_info.</summary>
        UserInfo NewPlayerLoggedIn()
        {
            NewPlayerByRequest(2);
            return Refresh();
        }

        UserInfo Refresh()
        {
            // Only a successful answer is stored, so on error the caller gets back whatever
            // user_info was already cached.
            new Connections().GetUserInfo((info, isError) => { if (!isError) DataManager.Instance.UpdateData(ApiDefine.user_info, info); });
            Run("frames 5");
            return DataManager.Instance.GetData<UserInfo>();
        }

        [Fact]
        public void AMissingHeartComesBackOnTheHudAfterItsIntervalOfGameTime()
        {
            NewPlayer();
            Assert.True(InScene("Map", 1200));
            // Two hearts short, the first due in 10 s (the recovery interval is 1800 s).
            StartAgain(p => { p["heart"] = 3; p["heart_date"] = Started.AddSeconds(-1790); });
            Assert.True(InScene("Map", 900));
            Run("wait 15", "screen");
            // Hearts rose from 3 to 4, and the timer to the next heart starts with 29:4, inside
            // the 1800 s interval.
            Assert.Contains("numHeart [\"4\"]\n        txtTimeHeart [\"29:4", Screen.ToString());
        }

        [Fact]
        public void BuyingAnItemSpendsCoinsAndAddsTheItemAndARefusedPurchaseChangesNothing()
        {
            NewPlayerLoggedIn();
            bool bought = false, refilled = true;
            new Connections().BuyItem(Item.Shovel, (result, isError) => bought = result && !isError);
            Run("frames 5");
            Assert.True(bought);
            // The shovel count goes to 2 and coins drop from 1000 to 950, so one shovel costs 50
            // coins here.
            Assert.Equal(2, DataManager.Instance.GetDataFromList<PlayerItem>(i => i.ItemType == Item.Shovel).obj_value);
            Assert.Equal(950, DataManager.Instance.GetData<UserInfo>().coin);
            new Connections().RequestPaymentHeartAll((result, isError) => refilled = result);
            Run("frames 5");
            // With hearts still at the new player's 5, the full refill is refused, and the freshly
            // read coins stay at 950.
            Assert.False(refilled);
            Assert.Equal(950, Refresh().coin);
        }

        [Fact]
        public void ARefusedRequestAnswersTheErrorEnvelopeAndMaintenanceShowsItsTextOnTheTitle()
        {
            NewPlayerLoggedIn();
            bool failed = false;
            new Connections().PuzzleStart(new StageList { category = 1, stage_id = 5 }, new List<Item> { Item.Shovel }, (start, isError) => failed = isError);
            Run("frames 5");
            Assert.True(failed);
            // The refused start sets no special response state, and the next line shows it spent
            // no heart.
            Assert.Equal(RESPONSE_STATE.NONE, DataManager.LastResponseState);
            Assert.Equal(5, Refresh().heart);

            // Once this switch is on, the next request sends the game through the release scene
            // back to Title, whatever its callback does.
            File.WriteAllText(Path.Combine(DataPath, "server-switches.json"), "{\"maintenance\": true}");
            new Connections().GetUserInfo((info, isError) => { });
            Assert.True(InScene("MTPResourceRelease", 300) && InScene("Title", 300));
            Run("frames 30", "screen");
            Assert.Equal(RESPONSE_STATE.MAINTENENCE, DataManager.LastResponseState);
            Assert.Contains("title [\"メンテナンス中\"]", Screen.ToString());
        }

        [Fact]
        public void AnUnknownPlayerIsRefusedAndTheTitleStartsOverAsANewPlayer()
        {
            StartServer();
            Run("scene Title", "frames 10");
            // Stores a user id the server never issued, so the Start tap below is refused as
            // INVALID_UUID.
            CryptographicProtection.CreateUser("424242", "unknown");
            Run("frames 50", "click TitleMainWindow.OnClick_Start");
            Assert.True(InScene("MTPResourceRelease", 300) && InScene("Title", 300));
            Run("frames 30", "screen");
            Assert.Equal(RESPONSE_STATE.INVALID_UUID, DataManager.LastResponseState);
            Assert.Contains("title [\"引き継ぎ完了\"]", Screen.ToString());
            // The refused user is dropped locally, so the next start goes through new-player
            // creation.
            Assert.False(LocalData.IsUserCreated);
        }
    }
}
