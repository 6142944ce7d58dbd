// Jobs: a custom room and its invitation; follows; private chat. Each goes through its screens with taps and typing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using protobuf;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace ELMEREX.Tests
{
    /// <summary>
    /// The helpers change the server's users, rooms and inboxes while holding boot.Server.Sync and
    /// push the matching message to the local session. The tests then drive the client by taps and
    /// typing.
    /// </summary>
    public class SocialTests
    {
        /// <summary>Another player's message, as the server keeps and announces it.</summary>
        private static void Says(GameBoot boot, User sender, string text)
        {
            lock (boot.Server.Sync)
            {
                // Each sender has one pbChat, so a new message joins that sender's conversation or
                // starts a new one.
                pbChat chat = boot.User.Inbox.Find(c => c.sender_id == sender.Id);
                if (chat == null)
                    boot.User.Inbox.Add(chat = new pbChat { sender_id = sender.Id });
                chat.msg.Add(new pbChatMessage { content = text, timestamp = Server.Now() });
                // The push follows the stored message, so anything the client reads on it already
                // includes the line.
                boot.User.Session.Push(6002);
            }
        }

        /// <summary>Waits until the object shows the text.</summary>
        private static void Shows(GameBoot boot, string name, string text)
        {
            // The object's existence is checked before its text, so the wait keeps polling while
            // the view is still being built.
            boot.RunUntil(() => TouchScreen.Find(name) != null && boot.TextOn(name) == text, name + " showing " + text);
        }

        /// <summary>The lines a chat list shows, each "Mine: text" or "Theirs: text".</summary>
        private static List<string> Lines(string list)
        {
            // Inactive cells are skipped, and within a cell the first active child is the side
            // shown. For example, an active SelfMsg child with text "hi" gives "SelfMsg: hi". The
            // list object must exist when this is called.
            return TouchScreen.Find(list).transform.Cast<Transform>().Where(cell => cell.gameObject.activeSelf)
                .Select(cell => cell.Cast<Transform>().First(side => side.gameObject.activeSelf))
                .Select(side => side.name + ": " + side.GetComponentInChildren<UnityEngine.UI.Text>().text).ToList();
        }

        /// <summary>A room that another player hosts on the server.</summary>
        private static Room Hosts(GameBoot boot, User host)
        {
            lock (boot.Server.Sync)
            {
                Room room = new Room();
                room.Rule = Fight.FillRule(new pbFightRule(), 1, 1);
                room.Members.Add(host);
                // Both lookups are filled, Rooms by id and RoomOf by member, so the room can be
                // found by id and by host.
                Arena.Of(boot.Server).Rooms[room.Id] = room;
                Arena.Of(boot.Server).RoomOf[host] = room;
                return room;
            }
        }

        /// <summary>The host's invitation to the player, as the server keeps and sends it.</summary>
        private static void Invites(GameBoot boot, Room room, User host)
        {
            lock (boot.Server.Sync)
            {
                // Invites keys the invitee's id to the host. The refusal step waits for this map
                // to be empty again.
                room.Invites[boot.User.Id] = host;
                boot.User.Session.Push(2016, new pbRoomInvite { room_id = room.Id, user_id = host.Id, nickname = host.Info.nickname });
            }
        }

        /// <summary>Another player comes into the player's room (ready or not), as the server tells the members.</summary>
        private static void Joins(GameBoot boot, User user, bool ready)
        {
            lock (boot.Server.Sync)
            {
                Arena arena = Arena.Of(boot.Server);
                // Requires the local user to be in a room already, and the newcomer is added to
                // that same room.
                Room room = arena.RoomOf[boot.User];
                room.Members.Add(user);
                arena.RoomOf[user] = room;
                // A ready newcomer goes into Ready as well as Members.
                if (ready)
                    room.Ready.Add(user);
                pbRoom delta = new pbRoom { match_role_change = new pbRoomRoleChange() };
                // The delta carries only the newcomer's role, as a role change.
                delta.match_role_change.update_list.Add(room.RoleOf(user));
                room.Push(2002, delta, user);
            }
        }

        /// <summary>
        /// Server state is read under the lock, so a RunUntil condition never reads it while the
        /// server is changing it.
        /// </summary>
        private static T OnServer<T>(GameBoot boot, Func<T> read)
        {
            lock (boot.Server.Sync)
                return read();
        }

        [Fact]
        public void CustomRoomIsSetChattedInvitedKickedAndStartedAndAnInvitationIsAnswered()
        {
            using (GameBoot boot = new GameBoot().LogIn().InLobby())
            using (ErrorLog errors = new ErrorLog())
            {
                // The follow is made mutual, and the invite list below expects friend in its first
                // row.
                User host = boot.ServerUser("host"), friend = boot.ServerUser("friend", u => u.Follows[boot.User.Id] = 1);
                lock (boot.Server.Sync)
                    boot.User.Follows[friend.Id] = 1;

                // Nothing in the game opens the room settings; the AI switch is saved as they close.
                GameBoot.P<MatchPresent>("match").OpenView("roomsetting");
                // AI is switched on and the view closed. The close writes GameSetting to
                // GameSettingPath, which is read back here with protobuf-net.
                boot.Click("AiOpen");
                boot.Click("Close001");
                using (FileStream saved = File.OpenRead(PathUtil.GameSettingPath))
                    Assert.True(ProtoBuf.Serializer.Deserialize<GameSetting>(saved)._openAi);

                Room hosted = Hosts(boot, host);
                Invites(boot, hosted, host);
                // Refusing must clear the server's invite. A second invite is then sent to test
                // accepting.
                boot.Click("RefuseBtn");
                boot.RunUntil(() => OnServer(boot, () => hosted.Invites.Count == 0), "the refusal");
                Invites(boot, hosted, host);
                boot.Click("AcceptBtn");
                // In the room view, a member's slot is named by that member's id.
                Shows(boot, host.Id + "/Content/Name", host.Info.nickname);
                // As a guest, StartGame marks the user ready instead of starting the fight.
                boot.Click("StartGame");
                boot.RunUntil(() => OnServer(boot, () => hosted.Ready.Contains(boot.User)), "the guest ready");
                boot.Click("BackBt");
                // Leaving asks for confirmation, and DialogConfirmBt2 accepts it. The server then
                // removes the user from the room.
                boot.Click("DialogConfirmBt2");
                boot.InLobby();
                boot.RunUntil(() => OnServer(boot, () => !hosted.Members.Contains(boot.User)), "the guest gone");

                // The user now opens a room of their own, which RoomOf holds from here on.
                boot.Click("Room");
                Shows(boot, boot.User.Id + "/Content/Name", boot.User.Info.nickname);
                boot.Click("SettingBt");
                // One Add raises the turn time to 35. The value is checked on screen and, after
                // SaveBtn, in the server's rule.
                boot.Click("Rule_TurnTime/Add");
                Shows(boot, "Rule_TurnTime/Value", "35");
                boot.Click("SaveBtn");
                // The room is looked up once and reused for the checks that follow.
                Room room = OnServer(boot, () => Arena.Of(boot.Server).RoomOf[boot.User]);
                boot.RunUntil(() => OnServer(boot, () => room.Rule.time == 35), "the rule saved");
                boot.TypeText("ChatInput", "hello room");
                boot.Click("SendBtn");
                Shows(boot, "SelfMsg/Text", "hello room");
                // Each banned word of the filter list is masked, not only the first one found.
                boot.TypeText("ChatInput", "badword and rudeword");
                boot.Click("SendBtn");
                // Each word is masked with one asterisk per letter: badword becomes 7 asterisks
                // and rudeword 8.
                boot.RunUntil(() => Lines("ChatList/Content").Last() == "SelfMsg: ******* and ********", "both words masked");

                boot.Click("InviteBtn");
                Shows(boot, "FriendList/Content/#0/Name", friend.Info.nickname);
                // Tapping the friend's row sends an invitation, which the server records under
                // friend.Id.
                boot.Click("FriendList/Content/#0");
                boot.RunUntil(() => OnServer(boot, () => room.Invites.ContainsKey(friend.Id)), "the invitation sent");
                boot.Click("FriendPanel/CloseBtn");
                // Friend joins not ready. Tapping friend's slot and confirming kicks them, after
                // which the slot offers InviteBtn again and the server room holds only the user.
                Joins(boot, friend, false);
                Shows(boot, friend.Id + "/Content/Name", friend.Info.nickname);
                boot.Click(friend.Id + "/Content/" + friend.Id);
                boot.Click("DialogConfirmBt2");
                boot.RunUntil(() => TouchScreen.Find(friend.Id + "/InviteBtn") != null, "the kick");
                Assert.Equal(new[] { boot.User }, OnServer(boot, () => room.Members.ToArray()));

                // Friend rejoins ready, and the host's StartGame makes the server start a fight,
                // which is awaited through Fight.Of.
                Joins(boot, friend, true);
                boot.RunUntil(() => TouchScreen.Find(friend.Id + "/Content/Ready") != null, "the friend ready");
                boot.Click("StartGame");
                boot.RunUntil(() => OnServer(boot, () => Fight.Of(boot.User) != null), "the start");
                Assert.DoesNotContain("Exception", errors.Text);
            }
        }

        [Fact]
        public void FollowsAreListedFollowedBackUnfollowedSearchedAndShownOnACard()
        {
            using (GameBoot boot = new GameBoot().LogIn().InLobby())
            using (ErrorLog errors = new ErrorLog())
            {
                // fan follows the user without being followed back; other has no relation to the
                // user.
                User fan = boot.ServerUser("fan", u => u.Follows[boot.User.Id] = 1), other = boot.ServerUser("other");
                // The screen asks for the follow list twice as it opens (its own ask and the follow tab's); an answer
                // coming after the tap on the followers tab would list the follows again.
                List<KeyValuesUpdate> follows = GameBoot.Listen("AllFollowUser");
                boot.Click("main02_Modular/information");
                // Both answers are awaited, so neither arrives after the tap on the followers tab.
                boot.RunUntil(() => follows.Count == 2, "the follow lists");
                // The user follows nobody and has a single follower.
                Shows(boot, "FollowCount", "0/50");
                Shows(boot, "FollowerCount", "1");

                boot.Click("BeFollow");
                Shows(boot, fan.Id + "/Name", fan.Info.nickname);
                // Interact on a follower's row follows back, and the row then offers UnFollowBtn.
                boot.Click(fan.Id + "/Interact");
                boot.RunUntil(() => TouchScreen.Find(fan.Id + "/Relation/UnFollowBtn") != null, "the follow back");
                Assert.True(OnServer(boot, () => boot.User.Follows.ContainsKey(fan.Id)));
                boot.Click("UnFollowBtn");
                // Unfollowing needs confirmation, after which the row offers FollowIcon again.
                boot.Click("DialogConfirmBt2");
                boot.RunUntil(() => TouchScreen.Find(fan.Id + "/Interact/FollowIcon") != null, "the unfollow");
                Assert.False(OnServer(boot, () => boot.User.Follows.ContainsKey(fan.Id)));

                boot.Click("friend/SearchBtn");
                // Search takes a user id.
                boot.TypeText("Input", other.Id.ToString());
                boot.Click("search/SearchBtn");
                boot.Click(other.Id + "/Interact");
                boot.RunUntil(() => TouchScreen.Find(other.Id + "/Interact/ChatIcon") != null, "the follow from the search");
                Assert.True(OnServer(boot, () => boot.User.Follows.ContainsKey(other.Id)));

                // Tapping the name opens other's card. Bottom/UnFollow is present because the user
                // now follows other.
                boot.Click(other.Id + "/Name");
                Shows(boot, "Card/Id", other.Id.ToString());
                Shows(boot, "Card/Name", other.Info.nickname);
                Assert.NotNull(TouchScreen.Find("Bottom/UnFollow"));
                // Back from the card returns to the search results, not the lobby, and closes the
                // card view.
                boot.Click("otherinformation/BackBtn");
                boot.RunUntil(() => TouchScreen.Find("search/Search_SV") != null, "the search again");
                Assert.Null(TouchScreen.Find("otherinformation"));
                boot.Click("search/BackBtn");
                boot.Click("friend/BackBtn");
                boot.InLobby();
                Assert.DoesNotContain("Exception", errors.Text);
            }
        }

        [Fact]
        public void FollowerComingToAnEmptyFollowersTabIsListed()
        {
            using (GameBoot boot = new GameBoot().LogIn().InLobby())
            using (ErrorLog errors = new ErrorLog())
            {
                User followed = boot.ServerUser("followed"), fan = boot.ServerUser("fan");
                // The user follows someone, so the follow tab has a row while the followers tab
                // starts empty.
                lock (boot.Server.Sync)
                    boot.User.Follows[followed.Id] = 1;
                List<KeyValuesUpdate> followers = GameBoot.Listen("AllBeFollowUser");
                boot.Click("main02_Modular/information");
                Shows(boot, followed.Id + "/Name", followed.Info.nickname);
                boot.Click("BeFollow");
                // The followers list is answered twice as the screen opens. Waiting for both lets
                // the push below arrive after them.
                boot.RunUntil(() => followers.Count == 2, "the follower lists");
                // Another player follows: the server sends the new follower list.
                lock (boot.Server.Sync)
                {
                    fan.Follows[boot.User.Id] = 1;
                    pbFollowUserChange list = new pbFollowUserChange { count = 1 };
                    // The pushed list holds only the new follower, and the empty tab is expected
                    // to show it.
                    list.update_list.Add(new pbFollowUser { id = fan.Id, nickname = fan.Info.nickname, relation = 2, online_state = 0, op_timestamp = 1 });
                    boot.User.Session.Push(13042, list);
                }
                Shows(boot, fan.Id + "/Name", fan.Info.nickname);
                Assert.DoesNotContain("Exception", errors.Text);
            }
        }

        [Fact]
        public void PrivateChatSendsAndReceivesWithinTheLimit()
        {
            using (GameBoot boot = new GameBoot().LogIn().InLobby())
            using (ErrorLog errors = new ErrorLog())
            {
                User friend = boot.ServerUser("friend", u => u.Follows[boot.User.Id] = 1);
                lock (boot.Server.Sync)
                    boot.User.Follows[friend.Id] = 1;
                // Exactly message_max lines from friend are stored before the screen opens.
                int limit = Data.Constant.message_max;
                for (int i = 1; i <= limit; i++)
                    Says(boot, friend, "line " + i);
                boot.Click("main02_Modular/information");
                boot.RunUntil(() => TouchScreen.Find("ChatBtnRedPoint") != null, "the unread mark");

                boot.Click("ChatBtn");
                Shows(boot, friend.Id + "/LastMsg", "line " + limit);
                // The unread count equals the number of lines sent.
                Shows(boot, friend.Id + "/Unread/Count", limit.ToString());
                boot.Click("chatlist/ContentScrollView/Content/" + friend.Id);
                Shows(boot, "chat/Name", friend.Info.nickname);
                // All message_max lines fit, and the oldest is shown first.
                Assert.Equal("Theirs: line 1", Lines("chat/ContentScrollView/Content").First());

                // Tapping SendBtn with an empty input adds no line, as the count below shows.
                boot.Click("SendBtn");
                boot.TypeText("ChatInput", "hi there");
                boot.Click("SendBtn");
                boot.RunUntil(() => Lines("chat/ContentScrollView/Content").Last() == "Mine: hi there", "the message sent");
                Says(boot, friend, "back at you");
                boot.RunUntil(() => Lines("chat/ContentScrollView/Content").Last() == "Theirs: back at you", "the answer");
                List<string> lines = Lines("chat/ContentScrollView/Content");
                Assert.Equal(limit, lines.Count);
                Assert.Equal("Theirs: line 3", lines[0]);
                lock (boot.Server.Sync)
                    Assert.Equal(new[] { "hi there" }, friend.Inbox.Single(c => c.sender_id == boot.User.Id).msg.Select(m => m.content));

                boot.Click("chat/BackBtn");
                boot.Click("SetBtn");
                // Choosing Nobody saves ChatConf 2 on the server.
                boot.Click("Nobody");
                boot.RunUntil(() => { lock (boot.Server.Sync) return boot.User.ChatConf == 2; }, "the chat setting saved");
                boot.Click("chatsetting/BackBtn");
                // Back in the chat list, friend's last message is the answer.
                Shows(boot, friend.Id + "/LastMsg", "back at you");
                Assert.DoesNotContain("Exception", errors.Text);
            }
        }
    }
}
