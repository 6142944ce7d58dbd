// Stand-in for the game server's fight answers: fight link (login, loading, acts, full data, observer chat), fight status, watching and dungeons.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using protobuf;

namespace GameServer
{
    /// <summary>The fights, rooms and matchmaking queue of one server; use under Server.Sync.</summary>
    public sealed class Arena
    {
        private static readonly ConditionalWeakTable<Server, Arena> sArenas = new ConditionalWeakTable<Server, Arena>();

        public readonly Dictionary<ulong, Fight> Fights = new Dictionary<ulong, Fight>();
        public readonly Dictionary<User, Fight> FightOf = new Dictionary<User, Fight>();
        public readonly Dictionary<ulong, Room> Rooms = new Dictionary<ulong, Room>();
        public readonly Dictionary<User, Room> RoomOf = new Dictionary<User, Room>();
        public readonly Dictionary<User, pbMatchType> Matching = new Dictionary<User, pbMatchType>();

        public static Arena Of(Server server)
        {
            return sArenas.GetValue(server, s => new Arena());
        }

        public static Arena Of(User user)
        {
            return user.Session != null ? Of(user.Session.Server) : null;
        }
    }

    /// <summary>
    /// Message ids: fight link 2102 login, 2103 loading, 2113 act, 2114 full data, 2130 observer chat;
    /// game link 2008 exit fight, 2009 fight status, 2201 watch a fight, 2210 fight board, 7003 dungeon start.
    /// Refused requests get 9001 pbError.
    /// </summary>
    public static class FightHandlers
    {
        public static void Register(Server server)
        {
            server.Handlers[2102] = LoginFight;
            server.Handlers[2103] = Loading;
            server.Handlers[2113] = FightAct;
            server.Handlers[2114] = FullData;
            server.Handlers[2130] = ObserverChat;
            server.Handlers[2008] = ExitFight;
            server.Handlers[2009] = FightStatus;
            server.Handlers[2201] = Watch;
            server.Handlers[2210] = FightBoard;
            server.Handlers[7003] = DungeonStart;
            MatchHandlers.Register(server);
            RoomHandlers.Register(server);
        }

        /// <summary>
        /// A player of the fight gets 2111 (the initial cube) on its first login and 2114 (full data)
        /// on a later one; any other user watches and gets 2114.
        /// </summary>
        private static void LoginFight(Request r)
        {
            pbFightLogin login = r.Read<pbFightLogin>();
            Fight fight;
            pbFightLoginAck ack = new pbFightLoginAck();
            if (!Arena.Of(r.Server).Fights.TryGetValue(login.fight_id.GetValueOrDefault(), out fight))
            {
                ack.ret = 1;
                ack.msg = "net_tips_5";
                r.Reply(2102, ack);
                return;
            }
            ack.ret = 0;
            r.Reply(2102, ack);
            FightRole role = fight.Roles.Find(x => !x.IsBot && x.Id == login.user_id);
            if (role == null)
            {
                r.Session.Tag = fight;
                fight.Observers.Add(r.Session);
                r.Reply(2114, fight.Full());
                return;
            }
            role.Link = r.Session;
            r.Session.Tag = role;
            r.Reply(role.InitSent ? (short)2114 : (short)2111, fight.Full());
            role.InitSent = true;
        }

        private static void Loading(Request r)
        {
            FightRole role = r.Session.Tag as FightRole;
            if (role != null && !role.Fight.IsOver)
                role.Fight.Loaded(role, r.Read<pbLoading>().percent.GetValueOrDefault());
        }

        private static void FightAct(Request r)
        {
            FightRole role = r.Session.Tag as FightRole;
            if (role == null || !role.Fight.Act(role, r.Read<pbFightCmd>()))
                Lobby.Fail(r, Lobby.ErrQuiet);
        }

        /// <summary>The fight the link plays in or watches, or null.</summary>
        private static Fight FightOf(Session link)
        {
            FightRole role = link.Tag as FightRole;
            return role != null ? role.Fight : link.Tag as Fight;
        }

        private static void FullData(Request r)
        {
            Fight fight = FightOf(r.Session);
            if (fight == null)
                Lobby.Fail(r, Lobby.ErrNoFight);
            else
                r.Reply(2114, fight.Full());
        }

        /// <summary>Observer chat goes to everyone on the fight, the sender included.</summary>
        private static void ObserverChat(Request r)
        {
            Fight fight = FightOf(r.Session);
            if (fight != null)
                fight.PushAll(2130, r.Read<pbObChat>());
        }

        /// <summary>The user gives up its running fight (it chose not to go back to it): out of it, and no results for it.</summary>
        private static void ExitFight(Request r)
        {
            Fight fight = Fight.Of(r.User);
            if (fight != null)
            {
                FightRole role = fight.RoleOf(r.User.Id);
                role.Link = null;
                fight.Drop(role);
            }
            r.Reply(2008);
        }

        /// <summary>2009 pbId32: 1 the user's fight is still on, 2 it is over.</summary>
        private static void FightStatus(Request r)
        {
            Fight fight = Fight.Of(r.User);
            pbId32 status = new pbId32();
            status.id = fight != null && !fight.RoleOf(r.User.Id).Out ? 1 : 2;
            r.Reply(2009, status);
        }

        /// <summary>Watching a running fight: its address (2101); the fight link then logs in as an observer.</summary>
        private static void Watch(Request r)
        {
            Fight fight;
            if (!Arena.Of(r.Server).Fights.TryGetValue(r.Read<pbObFight>().fight_id.GetValueOrDefault(), out fight))
            {
                Lobby.Fail(r, Lobby.ErrNoFight);
                return;
            }
            r.Reply(2101, fight.Address());
        }

        /// <summary>The fights being played, each with its players; the one with most hp is shown as the hot one.</summary>
        private static void FightBoard(Request r)
        {
            pbFightBoardList board = new pbFightBoardList();
            foreach (Fight fight in Arena.Of(r.Server).Fights.Values.Where(f => f.Cube.game_stage > Fight.Loading))
            {
                pbFightBoard item = new pbFightBoard();
                item.fight_id = fight.Id;
                foreach (FightRole role in fight.Roles)
                {
                    pbFightBoardUser user = new pbFightBoardUser();
                    user.user_id = role.Id;
                    user.nickname = role.Role.nickname;
                    user.fight_level = 1;
                    item.user_list.Add(user);
                }
                FightRole hot = fight.Roles.OrderByDescending(x => x.Role.hp.GetValueOrDefault()).First();
                item.hot_type = 1;
                item.hot_user_id = hot.Id;
                item.value = hot.Role.hp.GetValueOrDefault();
                board.list.Add(item);
            }
            r.Reply(2210, board);
        }

        /// <summary>Sends the user's dungeons (7002) to the link.</summary>
        public static void PushDungeons(Session link, User user)
        {
            pbDungeonData change = new pbDungeonData();
            change.list.AddRange(user.Dungeons);
            link.Push(7002, change);
        }

        /// <summary>Starts dungeon 7003 pbId32{id}: the dungeon is marked in progress (7002) and a fight against a bot begins.</summary>
        private static void DungeonStart(Request r)
        {
            int id = r.Read<pbId32>().id.GetValueOrDefault();
            if (MatchHandlers.Busy(r.User))
            {
                Lobby.Fail(r);
                return;
            }
            r.ReplyNow(7003);
            pbDungeon dungeon = r.User.Dungeons.Find(d => d.id == id);
            if (dungeon == null)
            {
                dungeon = new pbDungeon();
                dungeon.id = id;
                r.User.Dungeons.Add(dungeon);
            }
            dungeon.status = 0;
            PushDungeons(r.Session, r.User);
            Fight.Start(r.Server, new[] { r.User }, 5, null, 1);
        }
    }
}
