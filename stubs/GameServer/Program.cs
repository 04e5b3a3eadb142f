// Runs the game server stand-in on its own: dotnet run --project stubs/GameServer -- [port]
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public const int DefaultPort = 8090;

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : DefaultPort;
            using (Server server = new Server(port, Server.DefaultDataRoot).Start())
            {
                Console.WriteLine("game server stand-in on " + server.Root);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
