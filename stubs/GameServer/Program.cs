// Runs the game server stand-in on its own: dotnet run --project stubs/GameServer -- [port] [state folder]
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public const int DefaultPort = 8090;

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : DefaultPort;
            string state = args.Length > 1 ? args[1] : Path.Combine(Directory.GetCurrentDirectory(), ".server-state");
            using (Server server = new Server(port, Server.DefaultDataRoot, state).Start())
            {
                Console.WriteLine("game server stand-in on " + server.Root);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
