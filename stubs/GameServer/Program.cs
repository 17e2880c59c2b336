// Stand-in for the game server: the console entry, `dotnet run --project stubs/GameServer -- <port> <accounts file> [lastVersion]`.
using System;
using System.Globalization;
using System.Threading;

namespace GameServerStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: GameServer <port> <accounts file> [lastVersion]");
                return 2;
            }
            var server = new GameServer();
            if (args.Length > 2)
                server.LastVersion = float.Parse(args[2], CultureInfo.InvariantCulture);
            server.Start(port, args[1]);

            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
            stop.Wait();
            server.Stop();
            return 0;
        }
    }
}
