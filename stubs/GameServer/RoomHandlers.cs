// Stand-in for the game server's room answers: create, join, ready, rules, chat, kick, leave, invite, refuse, start and check.
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using protobuf;

namespace GameServer
{
    /// <summary>A room: its members in order (the first is the host), their ready flags, its rule and pending invites.</summary>
    public sealed class Room
    {
        private static long sNextId = 5000;

        public readonly ulong Id = (ulong)Interlocked.Increment(ref sNextId);
        public pbFightRule Rule;
        public readonly List<User> Members = new List<User>();
        public readonly HashSet<User> Ready = new HashSet<User>();
        /// <summary>Invited user id to the member who invited.</summary>
        public readonly Dictionary<int, User> Invites = new Dictionary<int, User>();

        public pbRoomRole RoleOf(User user)
        {
            pbRoomRole role = new pbRoomRole();
            role.id = user.Id;
            role.nickname = user.Info.nickname;
            role.ready = Ready.Contains(user) ? 1 : 0;
            role.score = 0;
            role.hero_id = user.Setting.hero;
            role.tower_id = user.Setting.tower;
            role.dice_id = user.Setting.dice;
            role.goods_list.AddRange(user.Setting.goods_list.Select(g => g.goods_id.GetValueOrDefault()));
            return role;
        }

        /// <summary>The whole room, as 2001 and 2020 carry it.</summary>
        public pbRoom Full()
        {
            pbRoom room = new pbRoom();
            room.id = Id;
            room.rule = ProtoBuf.Serializer.DeepClone(Rule);
            room.match_role_change = new pbRoomRoleChange();
            room.match_role_change.update_list.AddRange(Members.Select(RoleOf));
            return room;
        }

        /// <summary>Pushes a message to the members' game links, but the excepted one.</summary>
        public void Push(short id, object message, User except = null)
        {
            foreach (User member in Members.Where(m => m != except))
                member.Push(id, message);
        }
    }

    /// <summary>
    /// Message ids 2003 create, 2004 join, 2005 leave, 2006 start, 2007 room list, 2011 invite,
    /// 2012 refuse an invite, 2014 kick, 2015 chat, 2017 ready, 2018 not ready, 2019 rule, 2020 check;
    /// members learn of changes through 2002 deltas. Refusals are 9001 with the room error 2002.
    /// </summary>
    public static class RoomHandlers
    {
        public static int MaxMembers = Fight.MaxSeats;

        public static void Register(Server server)
        {
            server.Handlers[2003] = Create;
            server.Handlers[2004] = Join;
            server.Handlers[2005] = Leave;
            server.Handlers[2006] = StartGame;
            server.Handlers[2007] = r => r.Reply(2007, new pbRoomList());
            server.Handlers[2011] = Invite;
            server.Handlers[2012] = RefuseInvite;
            server.Handlers[2014] = Kick;
            server.Handlers[2015] = Chat;
            server.Handlers[2017] = r => SetReady(r, true);
            server.Handlers[2018] = r => SetReady(r, false);
            server.Handlers[2019] = SetRule;
            server.Handlers[2020] = Check;
        }

        private static Room RoomOf(Request r)
        {
            Room room;
            return Arena.Of(r.Server).RoomOf.TryGetValue(r.User, out room) ? room : null;
        }

        private static pbRoom Delta()
        {
            pbRoom delta = new pbRoom();
            delta.match_role_change = new pbRoomRoleChange();
            return delta;
        }

        private static void Create(Request r)
        {
            pbFightRule rule = r.Read<pbFightRule>();
            Room old = RoomOf(r);
            if (old != null)
                Remove(r.Server, old, r.User);
            Room room = new Room();
            room.Rule = Fight.FillRule(rule, 1, 1);
            room.Members.Add(r.User);
            Arena arena = Arena.Of(r.Server);
            arena.Rooms[room.Id] = room;
            arena.RoomOf[r.User] = room;
            r.Reply(2003);
            r.Reply(2001, room.Full());
        }

        /// <summary>The joiner gets the whole room (2001), the others the new member (2002).</summary>
        private static void Join(Request r)
        {
            Room room;
            Arena arena = Arena.Of(r.Server);
            if (!arena.Rooms.TryGetValue(r.Read<pbRoom>().id.GetValueOrDefault(), out room) || room.Members.Count >= MaxMembers
                || room.Members.Any(m => Fight.Of(m) != null) || MatchHandlers.Busy(r.User))
            {
                Lobby.Fail(r, Lobby.ErrRoom);
                return;
            }
            Room old = RoomOf(r);
            if (old != null && old != room)
                Remove(r.Server, old, r.User);
            if (!room.Members.Contains(r.User))
                room.Members.Add(r.User);
            arena.RoomOf[r.User] = room;
            room.Invites.Remove(r.User.Id);
            pbRoom delta = Delta();
            delta.match_role_change.update_list.Add(room.RoleOf(r.User));
            room.Push(2002, delta, r.User);
            r.Reply(2004);
            r.Reply(2001, room.Full());
        }

        private static void Leave(Request r)
        {
            Room room = RoomOf(r);
            if (room != null)
                Remove(r.Server, room, r.User);
            r.Reply(2005);
        }

        /// <summary>Takes the user out of the room and tells the others (2002 delete_list); an empty room is dropped.</summary>
        private static void Remove(Server server, Room room, User user)
        {
            Arena arena = Arena.Of(server);
            room.Members.Remove(user);
            room.Ready.Remove(user);
            arena.RoomOf.Remove(user);
            if (room.Members.Count == 0)
            {
                arena.Rooms.Remove(room.Id);
                return;
            }
            pbRoom delta = Delta();
            delta.match_role_change.delete_list.Add(user.Id);
            room.Push(2002, delta);
        }

        /// <summary>The host starts: every member gets 2101 (bots take the empty seats when the rule allows them).</summary>
        private static void StartGame(Request r)
        {
            Room room = RoomOf(r);
            if (room == null || room.Members[0] != r.User || room.Members.Skip(1).Any(m => !room.Ready.Contains(m))
                || (room.Members.Count < MaxMembers && room.Rule.robot.GetValueOrDefault() != 1) || room.Members.Any(m => Fight.Of(m) != null))
            {
                Lobby.Fail(r, Lobby.ErrRoom);
                return;
            }
            r.ReplyNow(2006);
            room.Ready.Clear();
            Fight.Start(r.Server, room.Members, 1, room.Rule, MaxMembers - room.Members.Count);
        }

        /// <summary>The friend, if online, gets 2016 pbRoomInvite.</summary>
        private static void Invite(Request r)
        {
            pbId32 friend = r.Read<pbId32>();
            Room room = RoomOf(r);
            User invited = r.Server.FindUser(friend.id);
            if (room == null || invited == null)
            {
                Lobby.Fail(r, Lobby.ErrRoom);
                return;
            }
            room.Invites[invited.Id] = r.User;
            r.Reply(2011, friend);
            pbRoomInvite invite = new pbRoomInvite();
            invite.room_id = room.Id;
            invite.user_id = r.User.Id;
            invite.nickname = r.User.Info.nickname;
            invited.Push(2016, invite);
        }

        /// <summary>The inviter (or the host) gets 2013 with the refusing user's id.</summary>
        private static void RefuseInvite(Request r)
        {
            Room room;
            User inviter = null;
            if (Arena.Of(r.Server).Rooms.TryGetValue(r.Read<pbId64Fix>().id.GetValueOrDefault(), out room)
                && !room.Invites.TryGetValue(r.User.Id, out inviter) && room.Members.Count > 0)
                inviter = room.Members[0];
            r.Reply(2012);
            if (room != null)
                room.Invites.Remove(r.User.Id);
            if (inviter != null)
            {
                pbId32 refused = new pbId32();
                refused.id = r.User.Id;
                inviter.Push(2013, refused);
            }
        }

        /// <summary>The host removes a member: everyone gets 2014 with its id, the others also the 2002 delete.</summary>
        private static void Kick(Request r)
        {
            pbId32 target = r.Read<pbId32>();
            Room room = RoomOf(r);
            User kicked = room != null ? room.Members.Find(m => m.Id == target.id) : null;
            if (kicked == null || room.Members[0] != r.User || kicked == r.User)
            {
                Lobby.Fail(r, Lobby.ErrRoom);
                return;
            }
            room.Push(2014, target, r.User);
            r.ReplyNow(2014, target);
            Remove(r.Server, room, kicked);
        }

        /// <summary>A chat line goes to every member, the sender included; -1 (system line) is kept as the sender id.</summary>
        private static void Chat(Request r)
        {
            pbRoomChat chat = r.Read<pbRoomChat>();
            Room room = RoomOf(r);
            if (room == null)
            {
                Lobby.Fail(r, Lobby.ErrQuiet);
                return;
            }
            if (chat.user_id != -1)
                chat.user_id = r.User.Id;
            room.Push(2015, chat);
        }

        private static void SetReady(Request r, bool ready)
        {
            Room room = RoomOf(r);
            if (room == null)
            {
                Lobby.Fail(r, Lobby.ErrRoom);
                return;
            }
            if (ready)
                room.Ready.Add(r.User);
            else
                room.Ready.Remove(r.User);
            r.ReplyNow(ready ? (short)2017 : (short)2018);
            pbRoom delta = Delta();
            pbRoomRole role = new pbRoomRole();
            role.id = r.User.Id;
            role.ready = ready ? 1 : 0;
            delta.match_role_change.update_list.Add(role);
            room.Push(2002, delta);
        }

        /// <summary>The host's rule goes back to every member as a 2002 delta (there is no 2019 answer).</summary>
        private static void SetRule(Request r)
        {
            pbFightRule rule = r.Read<pbFightRule>();
            Room room = RoomOf(r);
            if (room == null || room.Members[0] != r.User)
            {
                Lobby.Fail(r, Lobby.ErrRoom);
                return;
            }
            ProtoBuf.Serializer.Merge(new System.IO.MemoryStream(r.Body), room.Rule);
            pbRoom delta = new pbRoom();
            delta.rule = rule;
            room.Push(2002, delta);
        }

        /// <summary>2020 pbRoom: the user's room, or an empty pbRoom (no id) when it has none.</summary>
        private static void Check(Request r)
        {
            Room room = RoomOf(r);
            r.Reply(2020, room != null ? room.Full() : new pbRoom());
        }
    }
}
