using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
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
            Server = new GameServer.Server(FreePort(), GameServer.Server.DefaultDataRoot, DataPath).Start();
            Player.Scenes.Register(Server.Root);
            return Server;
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
