/*
 * Unit cases build an HTTPPacket by hand and run ResponseHandler.Validate on it. The other tests
 * run against the game server from a new player made by request. LogIn calls
 * Connections.GetDataInMapFirst and steps frames until its callback delivers a UserInfo. Between
 * log-ins, ChangePlayers edits the server's player record and Started shifts the start time, which
 * lets one test follow the chain down its different branches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    /// <summary>The data area's rules: how a reply is classified, what a refused package does, and the
    /// log-in chain's branches on the tutorials and the bottle mail.</summary>
    public class DataTests : Play
    {
        /// <summary>
        /// The fields of a reply that passes the error-code and version checks, with valid server
        /// times. It is shared by the NORMAL case.
        /// </summary>
        const string Ok = "\"error_code\":10000,\"is_enable_version\":true,\"server_date_time\":\"2024-01-01 12:00:00\",\"schedule_change_time\":\"2024-01-02 04:00:00\"";

        /// <summary>
        /// With error code 20000 and a current version, the retry value picks the state. 1 is
        /// retryable, 2 is retry prohibited, 3 is force to title, 4 is neglect for duplicate, and 0
        /// is NONE. An error text with an empty body is NO_RESPONSE, a non-JSON body is
        /// INVALID_JSON, and an old version is MAINTENENCE or VERSION_UPDATE by its error code.
        /// </summary>
        [Theory]
        [InlineData("", "Connection refused", RESPONSE_STATE.NO_RESPONSE)]
        [InlineData("<html>busy</html>", null, RESPONSE_STATE.INVALID_JSON)]
        [InlineData("{\"error_code\":99999,\"is_enable_version\":false}", null, RESPONSE_STATE.MAINTENENCE)]
        [InlineData("{\"error_code\":10000,\"is_enable_version\":false}", null, RESPONSE_STATE.VERSION_UPDATE)]
        [InlineData("{\"error_code\":20000,\"is_enable_version\":true,\"retry\":3}", null, RESPONSE_STATE.FORCE_TO_TITLE)]
        [InlineData("{\"error_code\":20000,\"is_enable_version\":true,\"retry\":4}", null, RESPONSE_STATE.NEGLECT_FOR_DUPLICATE)]
        [InlineData("{\"error_code\":20000,\"is_enable_version\":true,\"retry\":1}", null, RESPONSE_STATE.FAIL_AND_RETRYABLE)]
        [InlineData("{\"error_code\":20000,\"is_enable_version\":true,\"retry\":2}", null, RESPONSE_STATE.FAIL_AND_RETRY_PROHIBITED)]
        [InlineData("{\"error_code\":20000,\"is_enable_version\":true,\"retry\":0}", null, RESPONSE_STATE.NONE)]
        [InlineData("{" + Ok + ",\"retry\":0,\"api_return\":{}}", null, RESPONSE_STATE.NORMAL)]
        public void EachReplyIsClassifiedInTheHandlersOrder(string reply, string error, RESPONSE_STATE state)
        {
            // Each case builds only the packet, with no server or frames involved.
            Assert.Equal(state, new ResponseHandler(new HTTPPacket { response = reply, error = error }).Validate());
        }

        UserInfo NewPlayerLoggedIn()
        {
            // NewPlayerByRequest(1) creates the player on the server, then LogIn reads its data.
            NewPlayerByRequest(1);
            return LogIn();
        }

        UserInfo LogIn()
        {
            UserInfo user = null;
            new Connections().GetDataInMapFirst((info, isError) => user = info);
            // Runs at most 60 frames. If no reply comes in that time, user stays null and null is
            // returned.
            Engine.RunUntil(() => user != null, 60);
            return user;
        }

        [Fact]
        public void ARefusedPackageCallsBackWithTheErrorThenLeavesForTheTitleWithTheFailurePopup()
        {
            NewPlayerLoggedIn();
            Run("frames 60");
            bool called = false;
            // The server refuses this stage-finish package for the new player.
            new Connections().PuzzleFinish(1, 0, 1, 1, 1000, 3, 0, new List<int>(), new List<int>(), new List<int>(), () => called = true);
            // The loading object appears at once, while the request is still out.
            Assert.NotNull(UnityEngine.GameObject.Find("Loading"));
            Run("frames 5", "screen");
            Assert.False(called);
            // Within five frames the loading object is gone and the failure popup is shown.
            Assert.Null(UnityEngine.GameObject.Find("Loading"));
            Assert.Contains("title [\"通信失敗\"]", Screen.ToString());
            Run("click TextWindow.OnClick_OK");
            // OK on the popup leads to the MTPResourceRelease scene within 120 frames.
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "MTPResourceRelease", 120));
        }

        [Fact]
        public void TheChainSkipsBonusAndMailDuringTheFirstTutorialsAndAsksForMailOnceTheTaskOpensIt()
        {
            NewPlayerLoggedIn();
            // A new player still has Opening pending, and neither the login bonus list nor the
            // mail status has been fetched.
            Assert.Contains((int)KindTutorial.Opening, DataManager.Instance.GetData<TutorialStatusData>().status);
            Assert.False(DataManager.Instance.IsListExist<LoginBonusData>());
            Assert.False(DataManager.Instance.IsDataExist<MessageCheckStatusData>());

            // The first tutorials done, main task 3 open: the bonus and the mail are asked for, at the server's time.
            ChangePlayers(p => { p["tutorials"] = new JsonArray(9); p["main_task"] = 3; });
            // Moving the start two days on puts the server's time about 48 hours after
            // DateTime.Now, which the 47..49 range checks.
            Started = Started.AddDays(2);
            LogIn();
            Assert.True(DataManager.Instance.IsListExist<LoginBonusData>());
            // The bottle mail status was fetched and reads Unread.
            Assert.Equal(BottleMailStatus.Unread, DataManager.Instance.StatusBottleMail);
            Assert.InRange((DataManager.Instance.GetData<ServerTime>().CulculatedNow - DateTime.Now).TotalHours, 47, 49);
            // Tutorial 9 is still pending, so the all-done flag stays false.
            Assert.False(LocalData.IsDoAllTutorial);

            // No tutorial left: the status is never asked for again.
            ChangePlayers(p => p["tutorials"] = new JsonArray());
            LogIn();
            // With an empty tutorial list, the flag is set.
            Assert.True(LocalData.IsDoAllTutorial);
        }
    }
}
