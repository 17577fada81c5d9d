// Runs the game server stand-in: --port N (or GAME_SERVER_PORT, default 5380, 0 = a free port), --data DIR, --state FILE
// (a player's state merged over the models, e.g. states/returning.json);
// each line on standard input (a JSON event object or array) is pushed to the clients as serverEvents.
using System;

namespace GameServerStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = int.Parse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "5380");
            string dataDir = null, stateFile = null;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                if (args[i] == "--data") dataDir = args[i + 1];
                if (args[i] == "--state") stateFile = args[i + 1];
            }
            var server = GameServer.Start(port, dataDir, stateFile);
            Console.WriteLine("listening on http://127.0.0.1:" + server.Port + "/");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                try
                {
                    server.PushEvents(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("bad event line: " + e.Message);
                }
            }
            // Standard input closed: keep serving until the process is ended.
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
