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
    public class SocialTests
    {
        /// <summary>What the game logs as errors from now on (the log is stderr); Dispose puts stderr back.</summary>
        private sealed class ErrorLog : IDisposable
        {
            private readonly TextWriter mStderr = Console.Error;
            private readonly StringWriter mLog = new StringWriter();

            public ErrorLog()
            {
                Console.SetError(mLog);
            }

            public string Text { get { return mLog.ToString(); } }

            public void Dispose()
            {
                Console.SetError(mStderr);
            }
        }

        /// <summary>The lobby's "information" object opens the friend screen in place of the lobby.</summary>
        private static void OpenFriends(GameBoot boot)
        {
            PresenterMgr.Instance.OpenView("friend");
        }

        private static bool Follows(GameBoot boot, User user, User other)
        {
            lock (boot.Server.Sync)
                return user.Follows.ContainsKey(other.Id);
        }

        /// <summary>Another player's message, as the server keeps and announces it.</summary>
        private static void Says(GameBoot boot, User sender, string text)
        {
            lock (boot.Server.Sync)
            {
                pbChat chat = boot.User.Inbox.Find(c => c.sender_id == sender.Id);
                if (chat == null)
                    boot.User.Inbox.Add(chat = new pbChat { sender_id = sender.Id });
                chat.msg.Add(new pbChatMessage { content = text, timestamp = Server.Now() });
                boot.User.Session.Push(6002);
            }
        }

        /// <summary>Waits until the object shows the text.</summary>
        private static void Shows(GameBoot boot, string name, string text)
        {
            boot.RunUntil(() => TouchScreen.Find(name) != null && boot.TextOn(name) == text, name + " showing " + text);
        }

        /// <summary>The lines a chat list shows, each "Mine: text" or "Theirs: text".</summary>
        private static List<string> Lines(string list)
        {
            return TouchScreen.Find(list).transform.Cast<Transform>().Where(cell => cell.gameObject.activeSelf)
                .Select(cell => cell.Cast<Transform>().First(side => side.gameObject.activeSelf))
                .Select(side => side.name + ": " + side.GetComponentInChildren<UnityEngine.UI.Text>().text).ToList();
        }

        [Fact]
        public void InvitationLeadsIntoARoomWithChatAndInvites()
        {
            using (GameBoot boot = new GameBoot().LogIn())
            {
                User host = boot.ServerUser("host"), friend = boot.ServerUser("friend");
                Room hosted = new Room();
                lock (boot.Server.Sync)
                {
                    hosted.Rule = Fight.FillRule(new pbFightRule(), 1, 1);
                    hosted.Members.Add(host);
                    Arena.Of(boot.Server).Rooms[hosted.Id] = hosted;
                    Arena.Of(boot.Server).RoomOf[host] = hosted;
                    // The host's invite, as the server sends it.
                    boot.User.Session.Push(2016, new pbRoomInvite { room_id = hosted.Id, user_id = host.Id, nickname = host.Info.nickname });
                }
                // The lobby has finished loading, which the main view reports in the program.
                GameBoot.P<MainPresent>("main").Loading = false;
                RoomPresent rooms = GameBoot.P<RoomPresent>("room");
                boot.RunUntil(() => rooms.InviteData != null, "the invitation");
                Assert.True(GameBoot.ViewMade("room", "invite"));

                RoomModel model = rooms.GetModel<RoomModel>();
                model.C2S_JoinRoom(rooms.InviteData.room_id);
                boot.RunUntil(() => model.Room != null, "the room");
                Assert.Equal(hosted.Id, model.Room.id);
                Assert.Equal(new[] { host.Id, boot.User.Id }, model.Room.match_role_change.update_list.Select(r => r.id.Value));
                Assert.False(model.IsHost());

                model.C2S_Chat(new pbRoomChat { user_id = boot.User.Id, msg = "hello room" });
                model.C2S_Invite(friend.Id);
                boot.RunUntil(() => model.ChatDatas.Any(c => c.Content == "hello room"), "the room chat");
                Assert.Equal(boot.User.Info.nickname, model.ChatDatas.Last().NickName);
                boot.RunUntil(() => { lock (boot.Server.Sync) return hosted.Invites.ContainsKey(friend.Id); }, "the invite on the server");
            }
        }

        [Fact]
        public void FollowsAreListedFollowedBackUnfollowedSearchedAndShownOnACard()
        {
            using (GameBoot boot = new GameBoot().LogIn())
            using (ErrorLog errors = new ErrorLog())
            {
                User fan = boot.ServerUser("fan", u => u.Follows[boot.User.Id] = 1), other = boot.ServerUser("other");
                // The screen asks for the follow list twice as it opens (its own ask and the follow tab's); an answer
                // coming after the tap on the followers tab would list the follows again.
                List<KeyValuesUpdate> follows = GameBoot.Listen("AllFollowUser");
                OpenFriends(boot);
                boot.RunUntil(() => follows.Count == 2, "the follow lists");
                Shows(boot, "FollowCount", "0/50");
                Shows(boot, "FollowerCount", "1");

                boot.Click("BeFollow");
                Shows(boot, fan.Id + "/Name", fan.Info.nickname);
                boot.Click(fan.Id + "/Interact");
                boot.RunUntil(() => TouchScreen.Find(fan.Id + "/Relation/UnFollowBtn") != null, "the follow back");
                Assert.True(Follows(boot, boot.User, fan));
                boot.Click("UnFollowBtn");
                boot.Click("DialogConfirmBt2");
                boot.RunUntil(() => TouchScreen.Find(fan.Id + "/Interact/FollowIcon") != null, "the unfollow");
                Assert.False(Follows(boot, boot.User, fan));

                boot.Click("friend/SearchBtn");
                boot.TypeText("Input", other.Id.ToString());
                boot.Click("search/SearchBtn");
                boot.Click(other.Id + "/Interact");
                boot.RunUntil(() => TouchScreen.Find(other.Id + "/Interact/ChatIcon") != null, "the follow from the search");
                Assert.True(Follows(boot, boot.User, other));

                boot.Click(other.Id + "/Name");
                Shows(boot, "Card/Id", other.Id.ToString());
                Shows(boot, "Card/Name", other.Info.nickname);
                Assert.NotNull(TouchScreen.Find("Bottom/UnFollow"));
                boot.Click("otherinformation/BackBtn");
                boot.RunUntil(() => TouchScreen.Find("search/Search_SV") != null, "the search again");
                Assert.Null(TouchScreen.Find("otherinformation"));
                Assert.DoesNotContain("Exception", errors.Text);
            }
        }

        [Fact]
        public void PrivateChatSendsAndReceivesWithinTheLimit()
        {
            using (GameBoot boot = new GameBoot().LogIn())
            using (ErrorLog errors = new ErrorLog())
            {
                User friend = boot.ServerUser("friend", u => u.Follows[boot.User.Id] = 1);
                lock (boot.Server.Sync)
                    boot.User.Follows[friend.Id] = 1;
                int limit = Data.Constant.message_max;
                for (int i = 1; i <= limit; i++)
                    Says(boot, friend, "line " + i);
                OpenFriends(boot);
                boot.RunUntil(() => TouchScreen.Find("ChatBtnRedPoint") != null, "the unread mark");

                boot.Click("ChatBtn");
                Shows(boot, friend.Id + "/LastMsg", "line " + limit);
                Shows(boot, friend.Id + "/Unread/Count", limit.ToString());
                boot.Click("chatlist/ContentScrollView/Content/" + friend.Id);
                Shows(boot, "chat/Name", friend.Info.nickname);
                Assert.Equal("Theirs: line 1", Lines("chat/ContentScrollView/Content").First());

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
                boot.Click("Nobody");
                boot.RunUntil(() => { lock (boot.Server.Sync) return boot.User.ChatConf == 2; }, "the chat setting saved");
                boot.Click("chatsetting/BackBtn");
                Shows(boot, friend.Id + "/LastMsg", "back at you");
                Assert.DoesNotContain("Exception", errors.Text);
            }
        }
    }
}
