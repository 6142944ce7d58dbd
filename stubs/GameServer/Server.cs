// Stand-in for the game's servers: version/CDN HTTP, gateway, game and fight links, all on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
    public delegate void Handler(Request request);

    public sealed class ServerOptions
    {
        /// <summary>Port 0 takes any free port.</summary>
        public int HttpPort = 5555;
        public int GatewayPort = 5556;
        public int GamePort = 5557;
        public int FightPort = 5558;
        /// <summary>The game's StreamingAssets folder (version.txt); null finds ELMEREX/Assets/StreamingAssets above the current or program folder.</summary>
        public string AssetsDir;
        /// <summary>Folder served as the CDN: /cdn/{version}/{file} is read from {CdnDir}/{file}. Default: AssetsDir.</summary>
        public string CdnDir;
        /// <summary>Writes what the server does to stdout.</summary>
        public bool Log = true;
        /// <summary>A dungeon that each new user has open (its series starts at the login after the tutorial); 0 none.</summary>
        public int Dungeon;
    }

    public sealed class Server
    {
        public const string Host = "127.0.0.1";

        public int HttpPort { get; private set; }
        public int GatewayPort { get; private set; }
        public int GamePort { get; private set; }
        public int FightPort { get; private set; }
        public string ResVersion { get; private set; }
        public string ClientVersion { get; private set; }

        /// <summary>Request handlers by message id; one for every link. Handlers run one at a time, under Sync.</summary>
        public readonly Dictionary<short, Handler> Handlers = new Dictionary<short, Handler>();
        public readonly object Sync = new object();
        public readonly Dictionary<string, User> UsersByPlatformUid = new Dictionary<string, User>();
        public readonly Dictionary<int, User> UsersById = new Dictionary<int, User>();
        public readonly List<Session> Sessions = new List<Session>();

        private readonly ServerOptions mOptions;
        private readonly List<TcpListener> mListeners = new List<TcpListener>();
        private string mCdnDir;
        private int mNextUserId = 100001;
        private volatile bool mRunning = true;

        private Server(ServerOptions options)
        {
            mOptions = options;
        }

        /// <summary>Opens every listener and returns the running server.</summary>
        public static Server Start(ServerOptions options = null)
        {
            Server server = new Server(options ?? new ServerOptions());
            server.Open();
            return server;
        }

        public void Stop()
        {
            mRunning = false;
            foreach (TcpListener listener in mListeners)
                listener.Stop();
            lock (Sync)
            {
                foreach (Session session in Sessions.ToArray())
                    session.Close();
            }
        }

        public void Log(string text)
        {
            if (mOptions.Log)
                Console.WriteLine("[server] " + text);
        }

        /// <summary>The user of a platform uid; a new record is made on first sight.</summary>
        public User FindOrCreateUser(string platformUid, out bool created)
        {
            User user;
            created = !UsersByPlatformUid.TryGetValue(platformUid ?? string.Empty, out user);
            if (created)
            {
                user = new User(mNextUserId++, platformUid ?? string.Empty);
                if (mOptions.Dungeon != 0)
                    user.Dungeons.Add(new protobuf.pbDungeon { id = mOptions.Dungeon, status = 0 });
                UsersByPlatformUid[user.PlatformUid] = user;
                UsersById[user.Id] = user;
            }
            return user;
        }

        /// <summary>The user of an id, or null.</summary>
        public User FindUser(int? id)
        {
            User user;
            return UsersById.TryGetValue(id.GetValueOrDefault(), out user) ? user : null;
        }

        public static int Now()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        private void Open()
        {
            string assets = mOptions.AssetsDir ?? FindAssetsDir();
            mCdnDir = mOptions.CdnDir ?? assets;
            string[] lines = assets != null && File.Exists(Path.Combine(assets, "version.txt")) ? File.ReadAllLines(Path.Combine(assets, "version.txt")) : new string[0];
            if (lines.Length < 2)
                Log("no version.txt in " + (assets ?? "(no StreamingAssets found)") + "; using versions 1.0.0 / 0.7.0");
            ResVersion = lines.Length > 0 ? lines[0].Trim() : "1.0.0";
            ClientVersion = lines.Length > 1 ? lines[1].Trim() : "0.7.0";

            GameConfig.Load(assets);
            LoginHandlers.Register(this);
            FightHandlers.Register(this);
            Lobby.Register(this);

            HttpPort = Listen(mOptions.HttpPort, ServeHttp);
            GatewayPort = Listen(mOptions.GatewayPort, client => RunSession(LinkType.Gateway, client));
            GamePort = Listen(mOptions.GamePort, client => RunSession(LinkType.Game, client));
            FightPort = Listen(mOptions.FightPort, client => RunSession(LinkType.Fight, client));
        }

        private int Listen(int port, Action<TcpClient> serve)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            mListeners.Add(listener);
            Thread thread = new Thread(() =>
            {
                while (mRunning)
                {
                    TcpClient client;
                    try { client = listener.AcceptTcpClient(); }
                    catch (SocketException) { return; }
                    catch (ObjectDisposedException) { return; }
                    Thread worker = new Thread(() => serve(client));
                    worker.IsBackground = true;
                    worker.Start();
                }
            });
            thread.IsBackground = true;
            thread.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        private void RunSession(LinkType link, TcpClient client)
        {
            Session session = new Session(this, link, client);
            lock (Sync) Sessions.Add(session);
            Log(link + " link opened");
            session.Run();
        }

        internal void Closed(Session session)
        {
            lock (Sync)
            {
                Sessions.Remove(session);
                if (session.User != null && session.User.Session == session)
                    session.User.Session = null;
            }
            Log(session.Link + " link closed");
        }

        internal void Dispatch(Request request)
        {
            lock (Sync)
            {
                Handler handler;
                if (!Handlers.TryGetValue(request.Id, out handler))
                {
                    Log(request.Session.Link + ": no handler for " + request.Id);
                    return;
                }
                try
                {
                    handler(request);
                }
                catch (Exception e)
                {
                    Log(request.Session.Link + ": handler " + request.Id + " failed: " + e);
                    return;
                }
                if (request.Replies.Count > 0)
                    request.Session.Send(request.Serial, request.Replies);
            }
        }

        /// <summary>
        /// A minimal HTTP/1.1 GET server: /version_info/... answers the version check as JSON,
        /// /cdn/{version}/{file} serves a file of the CDN folder; one request per connection.
        /// </summary>
        private void ServeHttp(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    string requestLine = reader.ReadLine();
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                    string[] parts = (requestLine ?? string.Empty).Split(' ');
                    string path = parts.Length > 1 ? Uri.UnescapeDataString(parts[1].Split('?')[0]) : "/";
                    Log("HTTP " + requestLine);
                    int status = 200;
                    string type = "application/json";
                    byte[] body;
                    if (path.StartsWith("/version_info"))
                        body = Encoding.UTF8.GetBytes(VersionInfo());
                    else if ((body = CdnFile(path)) != null)
                        type = "application/octet-stream";
                    else
                    {
                        status = 404;
                        type = "text/plain";
                        body = Encoding.UTF8.GetBytes("not found");
                    }
                    string head = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\nContent-Type: " + type
                        + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
                    byte[] headBytes = Encoding.ASCII.GetBytes(head);
                    stream.Write(headBytes, 0, headBytes.Length);
                    stream.Write(body, 0, body.Length);
                }
                catch (IOException) { }
            }
        }

        private string VersionInfo()
        {
            return JsonSerializer.Serialize(new Dictionary<string, object>
            {
                { "error_code", 0 },
                { "game_server_stat", 1 },
                { "gateway_ip", Host },
                { "gateway_port", GatewayPort },
                { "current_version", ClientVersion },
                { "res_version", ResVersion },
                { "cdn_url", "http://" + Host + ":" + HttpPort + "/cdn/" },
                { "maintain_timestamp", 0 },
            });
        }

        private byte[] CdnFile(string path)
        {
            string[] segments = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (mCdnDir == null || segments.Length < 3 || segments[0] != "cdn" || Array.IndexOf(segments, "..") >= 0)
                return null;
            string file = Path.Combine(mCdnDir, string.Join(Path.DirectorySeparatorChar, segments, 2, segments.Length - 2));
            return File.Exists(file) ? File.ReadAllBytes(file) : null;
        }

        private static string FindAssetsDir()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string candidate = Path.Combine(dir.FullName, "ELMEREX", "Assets", "StreamingAssets");
                    if (Directory.Exists(candidate))
                        return candidate;
                }
            }
            return null;
        }
    }
}
