using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A fresh start of the game for each test: the engine emptied, a new data folder, the player's scenes,
    /// and the player's commands to act as a person would.
    /// </summary>
    public abstract class Play : IDisposable
    {
        protected readonly StringWriter Screen = new StringWriter();
        protected readonly Player.Commands Commands;
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "play-" + Guid.NewGuid().ToString("N"));
        protected GameServer.Server Server;
        /// <summary>When this run of the game started (moved on at each new start); the server stand-in's clock is
        /// this plus the engine's game time.</summary>
        protected DateTime Started = DateTime.Now;

        protected Play()
        {
            Engine.Reset();
            Application.persistentDataPath = DataPath;
            Player.Scenes.ServerType = ServerType.DebugServer;
            Player.Scenes.EventTypeDebug = EventType.BigEvent;
            Player.Scenes.Register("http://127.0.0.1:" + FreePort() + "/");
            Commands = new Player.Commands(Screen);
        }

        protected void Run(params string[] lines)
        {
            foreach (string line in lines) Commands.Run(line);
        }

        /// <summary>Starts the game server stand-in on a free port, keeping its players in the test's data folder.</summary>
        protected GameServer.Server StartServer()
        {
            if (Server != null) Server.Dispose();
            Server = Player.Program.StartServer(FreePort(), DataPath, () => Started);
            return Server;
        }

        /// <summary>The title's buttons as a new player presses them: Start, the terms, a boy, yes.</summary>
        protected static readonly string[] NewPlayerButtons = { "frames 60", "click TitleMainWindow.OnClick_Start", "frames 30",
            "click TitleAgreeTermsWindow.OnClick_Agree", "frames 30", "click SexSelectWindow.OnClick_Sex 1", "frames 10",
            "click SexSelectWindow.OnClick_YesNo true" };

        /// <summary>A new player made through the title with the server stand-in; the way to the Map has begun.</summary>
        protected void NewPlayer()
        {
            StartServer();
            Run("scene Title");
            Run(NewPlayerButtons);
        }

        /// <summary>A player made on the server stand-in as the sex-select window makes one (user_create), its ids
        /// kept on the device; not yet logged in.</summary>
        protected void NewPlayerByRequest(int sex)
        {
            StartServer();
            Run("scene Title", "frames 10");
            new Connections().CreateNewUser(sex, (init, isError) => CryptographicProtection.CreateUser(init.user_id, init.crypted_user_id));
            Run("frames 5");
        }

        /// <summary>Changes the players in the server's file, as a longer play would have, and starts the server
        /// again on it.</summary>
        protected void ChangePlayers(Action<JsonObject> change)
        {
            Server.Dispose();
            string file = Path.Combine(DataPath, "server-players.json");
            JsonObject players = JsonNode.Parse(File.ReadAllText(file)).AsObject();
            foreach (KeyValuePair<string, JsonNode> p in players) change(p.Value.AsObject());
            File.WriteAllText(file, players.ToJsonString());
            StartServer();
        }

        /// <summary>The game closed and started again (the server's players changed first, if told), and Start
        /// pressed on the title: the same player logs in.</summary>
        protected void StartAgain(Action<JsonObject> change = null)
        {
            Started = Started.AddSeconds(Time.realtimeSinceStartup);
            Engine.Reset();
            Application.persistentDataPath = DataPath;
            if (change != null) ChangePlayers(change);
            else StartServer();
            Run("scene Title", "frames 60", "click TitleMainWindow.OnClick_Start");
        }

        protected static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public virtual void Dispose()
        {
            if (Server != null) Server.Dispose();
            Assert.Empty(Engine.Exceptions);
            Engine.Reset();
            if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        }
    }
}
