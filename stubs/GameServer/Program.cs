// Stand-in for the game's server: the console entry that runs it until Ctrl+C.
using System;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// Arguments (each also read from an environment variable; arguments win):
    /// --http PORT (GAMESERVER_HTTP_PORT, 5555), --gateway PORT (GAMESERVER_GATEWAY_PORT, 5556),
    /// --game PORT (GAMESERVER_GAME_PORT, 5557), --fight PORT (GAMESERVER_FIGHT_PORT, 5558),
    /// --assets DIR (GAMESERVER_ASSETS), --cdn DIR (GAMESERVER_CDN), --dungeon ID (GAMESERVER_DUNGEON, none: a
    /// dungeon that each new user has open).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            ServerOptions options = new ServerOptions();
            options.HttpPort = int.Parse(Setting(args, "--http", "GAMESERVER_HTTP_PORT") ?? options.HttpPort.ToString());
            options.GatewayPort = int.Parse(Setting(args, "--gateway", "GAMESERVER_GATEWAY_PORT") ?? options.GatewayPort.ToString());
            options.GamePort = int.Parse(Setting(args, "--game", "GAMESERVER_GAME_PORT") ?? options.GamePort.ToString());
            options.FightPort = int.Parse(Setting(args, "--fight", "GAMESERVER_FIGHT_PORT") ?? options.FightPort.ToString());
            options.AssetsDir = Setting(args, "--assets", "GAMESERVER_ASSETS");
            options.CdnDir = Setting(args, "--cdn", "GAMESERVER_CDN");
            options.Dungeon = int.Parse(Setting(args, "--dungeon", "GAMESERVER_DUNGEON") ?? "0");

            Server server = Server.Start(options);
            Console.WriteLine("GameServer on " + Server.Host + ": http " + server.HttpPort + ", gateway " + server.GatewayPort
                + ", game " + server.GamePort + ", fight " + server.FightPort + " (versions " + server.ResVersion + " / " + server.ClientVersion + ")");
            Console.WriteLine("version URL: http://" + Server.Host + ":" + server.HttpPort + "/version_info/v1");

            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
            stop.WaitOne();
            server.Stop();
            return 0;
        }

        private static string Setting(string[] args, string name, string variable)
        {
            int index = Array.IndexOf(args, name);
            if (index >= 0 && index + 1 < args.Length)
                return args[index + 1];
            string value = Environment.GetEnvironmentVariable(variable);
            return string.IsNullOrEmpty(value) ? null : value;
        }
    }
}
