// Stand-in for the game server's boot and login answers (gateway, session, heartbeats).
using protobuf;

namespace GameServer
{
    /// <summary>
    /// Message ids: 9002 StartUp, 10005 game server address (gateway link); 10000 login,
    /// 10002 session check, 9006 heartbeat (game link); 2115 heartbeat (fight link).
    /// </summary>
    public static class LoginHandlers
    {
        public static void Register(Server server)
        {
            server.Handlers[9002] = r => r.Reply(9002);
            server.Handlers[10005] = GameServerAddress;
            server.Handlers[10000] = Login;
            server.Handlers[10002] = SessionCheck;
            // Heartbeats are answered as pushes (header 0), so they never close the client's loading mask.
            server.Handlers[9006] = r => r.Session.Push(9006);
            server.Handlers[2115] = r => r.Session.Push(2115);
        }

        private static void GameServerAddress(Request r)
        {
            pbServerAck ack = new pbServerAck();
            ack.ret = 0;
            ack.ip = Server.Host;
            ack.port = r.Server.GamePort;
            r.Reply(10005, ack);
        }

        /// <summary>
        /// Any token is accepted. A user already online elsewhere gets ret 2 unless the request
        /// forces the login, which sends the other link a 10004 kick. The answer is the login ack
        /// followed by the state pushes, in the order the client expects, 13020 last.
        /// </summary>
        private static void Login(Request r)
        {
            pbLogin login = r.Read<pbLogin>();
            bool created;
            User user = r.Server.FindOrCreateUser(login.platform_uid, out created);
            pbLoginAck ack = new pbLoginAck();
            ack.platform_uid = user.PlatformUid;
            ack.platform_id = login.platform_id;
            ack.in_fight = 2;
            ack.is_new = user.IsNew ? 1 : 0;
            Session other = user.Session;
            if (other != null && other != r.Session && other.IsOpen)
            {
                if (login.force.GetValueOrDefault() != 1)
                {
                    ack.ret = 2;
                    r.Reply(10000, ack);
                    return;
                }
                pbStopClient stop = new pbStopClient();
                stop.type = 1;
                other.Push(10004, stop);
                other.User = null;
            }
            ack.ret = 0;
            user.Session = r.Session;
            r.Session.User = user;
            // A user whose fight still runs is asked to rejoin it (1), with its address after the login batch.
            Fight fight = Fight.Of(user);
            if (fight != null)
                ack.in_fight = 1;
            r.Server.Log("login " + user.PlatformUid + " as user " + user.Id + (created ? " (new)" : string.Empty));

            pbId32 time = new pbId32();
            time.id = Server.Now();
            pbBagConsumePropdata props = new pbBagConsumePropdata();
            props.list.AddRange(user.Props);
            pbMailChange mails = new pbMailChange();
            mails.update_list.AddRange(user.Mails);
            pbDungeonData dungeons = new pbDungeonData();
            dungeons.list.AddRange(user.Dungeons);
            pbNewHandList guides = new pbNewHandList();
            guides.list.AddRange(user.Guides);

            r.Reply(10000, ack);
            r.Reply(9003, time);
            r.Reply(13001, user.Info);
            r.Reply(3001, user.Setting);
            r.Reply(3021, props);
            r.Reply(18001, mails);
            r.Reply(7001, dungeons);
            r.Reply(13020, guides);
            if (fight != null)
                r.Reply(2101, fight.Address());
            user.IsNew = false;
        }

        /// <summary>A known user id gets its session back on this link (ret 1); an unknown one goes back to login (ret 2).</summary>
        private static void SessionCheck(Request r)
        {
            pbSessionCheck check = r.Read<pbSessionCheck>();
            pbSessionCheckAck ack = new pbSessionCheckAck();
            User user = r.Server.FindUser(check.user_id);
            if (user != null)
            {
                user.Session = r.Session;
                r.Session.User = user;
                ack.ret = 1;
                ack.in_fight = Fight.Of(user) != null ? 1 : 2;
            }
            else
            {
                ack.ret = 2;
            }
            r.Reply(10002, ack);
        }
    }
}
