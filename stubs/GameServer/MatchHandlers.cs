// Stand-in for the game server's matchmaking answers: lobby player counts, matching, cancel and practice.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using protobuf;

namespace GameServer
{
    /// <summary>
    /// Message ids: 2523 players in fights per mode, 2501 start matching (then 2503 and 2101),
    /// 2502 cancel matching, 2530 practice against bots; 2220 the PvE levels whose first-clear award
    /// is taken, 2221 take a level's first-clear award (the campaign itself is played on the client).
    /// </summary>
    public static class MatchHandlers
    {
        /// <summary>Seats of a matched fight, and how long (ms) a player waits for others before bots fill the seats.</summary>
        public static int Seats = Fight.MaxSeats, MatchWait = 3000;

        public static void Register(Server server)
        {
            server.Handlers[2523] = PlayCount;
            server.Handlers[2501] = StartMatch;
            server.Handlers[2502] = CancelMatch;
            server.Handlers[2530] = Practice;
            server.Handlers[2220] = r => r.Reply(2220, PveAwarded(r.User));
            server.Handlers[2221] = PveFirstAward;
        }

        /// <summary>True while the user is matching or in a fight.</summary>
        public static bool Busy(User user)
        {
            Arena arena = Arena.Of(user);
            return arena.Matching.ContainsKey(user) || arena.FightOf.ContainsKey(user);
        }

        /// <summary>The users in running fights, per battle type and sub type.</summary>
        private static void PlayCount(Request r)
        {
            pbFightPlayCountList counts = new pbFightPlayCountList();
            foreach (var group in Arena.Of(r.Server).Fights.Values.GroupBy(f => new { f.BattleType, Sub = f.Cube.sub_battle_type.GetValueOrDefault() }))
            {
                pbFightPlayCount count = new pbFightPlayCount();
                count.id = group.Key.BattleType;
                count.sub_id = group.Key.Sub;
                count.num = group.Sum(f => f.Roles.Count(x => !x.IsBot && !x.Out));
                counts.list.Add(count);
            }
            r.Reply(2523, counts);
        }

        /// <summary>
        /// The echo (2501) first; the fight starts as soon as enough users match the same type and
        /// sub type, or after MatchWait with bots in the empty seats.
        /// </summary>
        private static void StartMatch(Request r)
        {
            pbMatchType type = r.Read<pbMatchType>();
            if (Busy(r.User))
            {
                Lobby.Fail(r);
                return;
            }
            r.ReplyNow(2501, type);
            Arena arena = Arena.Of(r.Server);
            arena.Matching[r.User] = type;
            if (!TryMatch(r.Server, type, false))
            {
                Server server = r.Server;
                User user = r.User;
                Task.Delay(MatchWait).ContinueWith(t =>
                {
                    lock (server.Sync)
                    {
                        pbMatchType waiting;
                        if (arena.Matching.TryGetValue(user, out waiting) && waiting == type)
                            TryMatch(server, type, true);
                    }
                });
            }
        }

        private static bool TryMatch(Server server, pbMatchType type, bool withBots)
        {
            Arena arena = Arena.Of(server);
            List<User> users = arena.Matching.Where(m => m.Value.type == type.type && m.Value.sub_type == type.sub_type)
                .Select(m => m.Key).Take(Seats).ToList();
            if (users.Count < Seats && !withBots)
                return false;
            pbMatchSucc success = new pbMatchSucc();
            foreach (User user in users)
            {
                arena.Matching.Remove(user);
                pbMatchRole role = new pbMatchRole();
                role.id = user.Id;
                role.name = user.Info.nickname;
                success.role_list.Add(role);
            }
            foreach (User user in users)
                user.Push(2503, success);
            Fight.Start(server, users, type.type.GetValueOrDefault(2), null, Seats - users.Count, type.sub_type.GetValueOrDefault());
            return true;
        }

        private static void CancelMatch(Request r)
        {
            pbMatchType type;
            Arena arena = Arena.Of(r.Server);
            pbId32 id = new pbId32();
            id.id = arena.Matching.TryGetValue(r.User, out type) ? type.type : 0;
            arena.Matching.Remove(r.User);
            r.Reply(2502, id);
        }

        /// <summary>Practice (root int: 1 a new player, 2 others): a fight against one bot for a new player, two otherwise.</summary>
        private static void Practice(Request r)
        {
            int kind = r.Read<int>();
            if (Busy(r.User))
            {
                Lobby.Fail(r);
                return;
            }
            r.ReplyNow(2530);
            Fight.Start(r.Server, new[] { r.User }, 4, null, kind == 1 ? 1 : 2);
        }

        private static pbId32R PveAwarded(User user)
        {
            pbId32R ids = new pbId32R();
            if (user != null)
                ids.id.AddRange(user.PveAwarded);
            return ids;
        }

        /// <summary>A level's award (its levelInit row's award: item id, count) is given once.</summary>
        private static void PveFirstAward(Request r)
        {
            int id = r.Read<pbId32>().id.GetValueOrDefault();
            int[] award = GameConfig.Ints(GameConfig.Row("levelInit", id), "award");
            if (r.User == null || r.User.PveAwarded.Contains(id) || award.Length < 2)
            {
                Lobby.Fail(r);
                return;
            }
            r.User.PveAwarded.Add(id);
            Lobby.Changes changes = new Lobby.Changes(r.User);
            Lobby.Give(r.User, award[0], award[1], changes);
            changes.Send(r);
            r.Reply(2221, PveAwarded(r.User));
        }
    }
}
