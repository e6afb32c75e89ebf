// Stand-in for the servers the app talks to (game server, OpenID sign-in, analytics, version file,
// asset downloads): starts GameServer.Server on 127.0.0.1 and runs until the process is stopped.
// Usage: GameServer.exe [port=5080] [dataDir=<exe dir>/data] [stateDir]
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            string data = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            string state = args.Length > 2 ? args[2] : null;
            new Server().Start(port, data, state);
            Console.WriteLine("GameServer listening on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
