// Stand-in for the game server's follow and chat answers.
using protobuf;

namespace GameServer
{
    /// <summary>
    /// Follows: 13041 my follows, 13042 my followers, 13043 follow, 13044 unfollow, 13045 follow refresh,
    /// 13046 relations. A change is also pushed to the other user (13041 and 13042, whole lists).
    /// Chat: 6001 fetch new messages, 6003 send (6002 notice to the receiver), 6004 ban, 6005 user query,
    /// 6006 / 6007 chat settings. Relation seen from a user: 1 follows him, 2 followed by him, 3 both.
    /// </summary>
    public static class SocialHandlers
    {
        public static void Register(Server server)
        {
            server.Handlers[13041] = r => Lobby.Answer(r, 13041, Follows(r.Server, r.User));
            server.Handlers[13042] = r => Lobby.Answer(r, 13042, Followers(r.Server, r.User));
            server.Handlers[13043] = Follow;
            server.Handlers[13044] = Unfollow;
            server.Handlers[13045] = r => Lobby.Answer(r, 13045, Follows(r.Server, r.User));
            server.Handlers[13046] = Relations;
            server.Handlers[6001] = NewMessages;
            server.Handlers[6003] = Send;
            server.Handlers[6004] = Ban;
            server.Handlers[6005] = Query;
            server.Handlers[6006] = r => Lobby.Answer(r, 6006, Conf(r.User));
            server.Handlers[6007] = SetConf;
        }

        public static int Relation(User viewer, User other)
        {
            return (viewer.Follows.ContainsKey(other.Id) ? 1 : 0) + (other.Follows.ContainsKey(viewer.Id) ? 2 : 0);
        }

        /// <summary>The running fight of a user (battle_state 2, which friends can watch), or null.</summary>
        public static Fight Playing(User user)
        {
            Fight fight = Fight.Of(user);
            return fight != null && !fight.IsOver ? fight : null;
        }

        private static pbFollowUser Entry(User viewer, User other)
        {
            int since;
            if (!viewer.Follows.TryGetValue(other.Id, out since))
                other.Follows.TryGetValue(viewer.Id, out since);
            pbFollowUser user = new pbFollowUser();
            user.id = other.Id;
            user.nickname = other.Info.nickname;
            user.lv = other.Info.lv;
            user.player_id = other.Setting.hero;
            user.tower_id = other.Setting.tower;
            user.dice = other.Setting.dice;
            user.relation = Relation(viewer, other);
            user.relation_timestamp = since;
            user.op_timestamp = since;
            user.online_state = other.Online ? 1 : 0;
            Fight fight = Playing(other);
            user.battle_state = fight != null ? 2 : 0;
            if (fight != null)
            {
                user.battle_type = fight.BattleType;
                user.battle_sub_type = fight.Cube.sub_battle_type;
                user.fight_id = fight.Id;
            }
            user.season_score = other.Season.score;
            return user;
        }

        private static pbFollowUserChange Follows(Server server, User user)
        {
            pbFollowUserChange change = new pbFollowUserChange();
            if (user == null)
                return change;
            foreach (int id in user.Follows.Keys)
                change.update_list.Add(Entry(user, server.UsersById[id]));
            change.count = change.update_list.Count;
            return change;
        }

        private static pbFollowUserChange Followers(Server server, User user)
        {
            pbFollowUserChange change = new pbFollowUserChange();
            if (user == null)
                return change;
            foreach (User other in server.UsersById.Values)
                if (other.Follows.ContainsKey(user.Id))
                    change.update_list.Add(Entry(user, other));
            change.count = change.update_list.Count;
            return change;
        }

        /// <summary>Tells the other user's client that its follower list (and relations) changed.</summary>
        private static void Notify(Server server, User other)
        {
            if (!other.Online)
                return;
            other.Session.Push(13041, Follows(server, other));
            other.Session.Push(13042, Followers(server, other));
        }

        private static void Follow(Request r)
        {
            User user = r.User, other = r.Server.FindUser(r.Read<pbId32>().id);
            if (user == null || other == null || other == user || user.Follows.ContainsKey(other.Id)
                || user.Follows.Count >= GameConfig.Const("follow_max", 50))
            {
                Lobby.Fail(r);
                return;
            }
            user.Follows[other.Id] = Server.Now();
            r.Reply(13043, Entry(user, other));
            Notify(r.Server, other);
        }

        private static void Unfollow(Request r)
        {
            pbId32 id = r.Read<pbId32>();
            User user = r.User, other = r.Server.FindUser(id.id);
            if (user == null || other == null || !user.Follows.Remove(other.Id))
            {
                Lobby.Fail(r);
                return;
            }
            r.Reply(13044, id);
            Notify(r.Server, other);
        }

        private static void Relations(Request r)
        {
            pbKvs kvs = new pbKvs();
            foreach (int id in r.Read<pbId32R>().id)
            {
                User other = r.Server.FindUser(id);
                kvs.list.Add(Lobby.Kv(id, other == null || r.User == null ? 0 : Relation(r.User, other)));
            }
            r.Reply(13046, kvs);
        }

        private static void NewMessages(Request r)
        {
            pbChatList list = new pbChatList();
            list.timestamp = Server.Now();
            if (r.User != null)
            {
                list.list.AddRange(r.User.Inbox);
                r.User.Inbox.Clear();
            }
            r.Reply(6001, list);
        }

        /// <summary>The message waits in the receiver's inbox; an online receiver gets the 6002 notice. Refused when the receiver bans the sender.</summary>
        private static void Send(Request r)
        {
            pbChatSend send = r.Read<pbChatSend>();
            User user = r.User, other = r.Server.FindUser(send.user_id);
            if (user == null || other == null || other == user || string.IsNullOrEmpty(send.content) || other.ChatBans.Contains(user.Id))
            {
                Lobby.Fail(r);
                return;
            }
            pbChat chat = other.Inbox.Find(c => c.sender_id == user.Id);
            if (chat == null)
            {
                chat = new pbChat();
                chat.sender_id = user.Id;
                other.Inbox.Add(chat);
            }
            pbChatMessage message = new pbChatMessage();
            message.content = send.content;
            message.timestamp = Server.Now();
            chat.msg.Add(message);
            r.Reply(6003);
            if (other.Online)
                other.Session.Push(6002);
        }

        /// <summary>type 0 lifts the ban on user_id, any other type bans it.</summary>
        private static void Ban(Request r)
        {
            pbChatBan ban = r.Read<pbChatBan>();
            if (r.User == null || r.Server.FindUser(ban.user_id) == null)
            {
                Lobby.Fail(r);
                return;
            }
            ban.type = ban.type.GetValueOrDefault();
            r.User.ChatBans.Remove(ban.user_id.Value);
            if (ban.type != 0)
                r.User.ChatBans.Add(ban.user_id.Value);
            r.Reply(6004, ban);
        }

        private static void Query(Request r)
        {
            pbChatUserQuery query = r.Read<pbChatUserQuery>();
            foreach (int id in query.ids)
            {
                User other = r.Server.FindUser(id);
                pbChatUser user = new pbChatUser();
                user.user_id = id;
                user.nickname = other == null ? string.Empty : other.Info.nickname;
                user.lv = other == null ? 1 : other.Info.lv;
                user.relation = other == null || r.User == null ? 0 : Relation(r.User, other);
                user.online_state = other != null && other.Online ? 1 : 0;
                Fight fight = other == null ? null : Playing(other);
                user.battle_state = fight != null ? 2 : 0;
                if (fight != null)
                    user.battle_type = fight.BattleType;
                user.season_score = other == null ? 0 : other.Season.score;
                query.user_list.Add(user);
            }
            query.ids.Clear();
            r.Reply(6005, query);
        }

        private static pbChatConf Conf(User user)
        {
            pbChatConf conf = new pbChatConf();
            conf.type = user == null ? 0 : user.ChatConf;
            return conf;
        }

        private static void SetConf(Request r)
        {
            if (r.User == null)
            {
                Lobby.Fail(r);
                return;
            }
            r.User.ChatConf = r.Read<pbChatConf>().type.GetValueOrDefault();
            r.Reply(6007, Conf(r.User));
        }
    }
}
