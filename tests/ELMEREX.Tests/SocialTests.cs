// Jobs: a custom room and its invitation; follows and chat.
using System.Collections.Generic;
using System.Linq;
using GameServer;
using protobuf;
using Xunit;

namespace ELMEREX.Tests
{
    public class SocialTests
    {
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
        public void FollowAndChatWithAnotherPlayer()
        {
            using (GameBoot boot = new GameBoot().LogIn())
            {
                User friend = boot.ServerUser("friend");
                List<KeyValuesUpdate> followed = GameBoot.Listen("FollowUser"), sent = GameBoot.Listen("ChatMessageSendSuccess");
                FriendPresent friends = GameBoot.P<FriendPresent>("friend");
                FriendModel model = friends.GetModel<FriendModel>();
                model.C2S_FollowUser(friend.Id);
                boot.RunUntil(() => followed.Count > 0, "the follow");
                Assert.Contains(model.allFollowUser.update_list, f => f.id == friend.Id);
                lock (boot.Server.Sync)
                    Assert.True(boot.User.Follows.ContainsKey(friend.Id));

                // The chat window opens on the saved conversations and the chosen partner.
                Assert.Empty(FriendChatMessageData.AllLocalChat.allChat);
                friends._chatingId = friend.Id;
                model.C2S_ChatSend(friend.Id, "hi there");
                boot.RunUntil(() => sent.Count > 0, "the chat answer");
                Assert.Contains(FriendChatMessageData.AllLocalChat.allChat.Single(c => c.id == friend.Id).allMessage, m => m.content == "hi there");
                lock (boot.Server.Sync)
                    Assert.Contains(friend.Inbox, c => c.sender_id == boot.User.Id && c.msg.Any(m => m.content == "hi there"));
            }
        }
    }
}
