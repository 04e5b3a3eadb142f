using System;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;

namespace Player
{
    /// <summary>
    /// The start: dotnet run --project player -- [--scene NAME] [--data DIR] [--port N] [--server-data DIR] [--server NAME] [--event Big|Small] [--log] [SCRIPT]
    /// Starts the game server stand-in on 127.0.0.1, opens the first scene (Title unless told) and runs the
    /// commands of SCRIPT, or of standard input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string scene = "Title", data = Path.Combine(Directory.GetCurrentDirectory(), ".play-data"), script = null, serverData = null;
            int port = GameServer.Server.DefaultPort;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--scene": scene = args[++i]; break;
                    case "--data": data = args[++i]; break;
                    case "--port": port = int.Parse(args[++i]); break;
                    case "--server-data": serverData = args[++i]; break;
                    case "--server": Scenes.ServerType = (ServerType)Enum.Parse(typeof(ServerType), args[++i], true); break;
                    case "--event": Scenes.EventTypeDebug = (EventType)Enum.Parse(typeof(EventType), args[++i] + "Event", true); break;
                    case "--log": Debug.Output = Console.Error; break;
                    case "--help":
                        Console.WriteLine("dotnet run --project player -- [--scene NAME] [--data DIR] [--port N] [--server-data DIR] [--server NAME] [--event Big|Small] [--log] [SCRIPT]\n"
                            + "--server-data DIR: where the server stand-in keeps its players (--data unless told; another device's --data shares its server)\n"
                            + "--server NAME: DataManager.ServerType (DebugServer unless told; Local plays offline on the game's sample data)\n"
                            + "--event Big|Small: which running event the HUD's event button opens (Big unless told)\n" + Commands.Help);
                        return 0;
                    default: script = args[i]; break;
                }
            }
            Debug.ErrorOutput = Console.Error;
            Application.persistentDataPath = data;
            DateTime started = DateTime.Now;
            using (StartServer(port, serverData ?? data, () => started))
            {
                Engine.LoadScene(scene);
                Commands commands = new Commands(Console.Out);
                commands.Run("screen");
                using (TextReader input = script != null ? new StreamReader(script) : Console.In)
                {
                    commands.RunAll(input);
                }
            }
            return Engine.Exceptions.Count == 0 ? 0 : 1;
        }

        /// <summary>Starts the server stand-in on 127.0.0.1 and points the game at it. Its clock is the run's start
        /// plus the engine's game time, so that waiting moves both; it checks receipts with the store stand-in's key.</summary>
        public static GameServer.Server StartServer(int port, string state, Func<DateTime> runStart)
        {
            GameServer.Server server = new GameServer.Server(port, GameServer.Server.DefaultDataRoot, state).Start();
            server.Game.Clock = () => runStart().AddSeconds(Time.realtimeSinceStartup);
            server.Game.StoreKey = AndroidBilling.NativeBillingUtil.PublicKey;
            Scenes.Register(server.Root);
            return server;
        }
    }
}
