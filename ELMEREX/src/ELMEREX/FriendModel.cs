/*
 * Keeps the player's follow list, follower list and chat traffic in step with the game server.
 * Each feature pairs a C2S_ method, which writes a message id and an optional protobuf body
 * through GameNetManager, with an S2C_ handler that RegistNetMessage ties to that id by name.
 * Handlers update the cached lists, keep the follow list sorted with SortAllFollowUser, and
 * announce changes through MessageCenter under string keys. Chat handlers read the FriendPresent
 * presenter, such as the chat partner id, and pass message batches to FriendChatMessageData for
 * storage.
 */
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;
using protobuf;
using System.IO;

namespace ELMEREX
{
    public class FriendModel : IModel
    {
        /// <summary>
        /// Latest follow list; every handler that adds to or replaces it resorts update_list, and
        /// removals keep that order.
        /// </summary>
        public pbFollowUserChange allFollowUser;
        /// <summary>
        /// Latest follower list, replaced whole by S2C_BeFollowedUserChange and never sorted.
        /// </summary>
        public pbFollowUserChange allBeFollowUser;

        public string Name
        {
            get { return "friend"; }
        }

        /// <summary>
        /// Text of the last message sent by C2S_ChatSend, read back by S2C_ChatSend once the server
        /// replies.
        /// </summary>
        private string context;
        private Presenter m_presenter = null;
        public Presenter presenter
        {
            get
            {
                return m_presenter;
            }

            set
            {
                m_presenter = value;
            }
        }

        public void Clear()
        {
        }

        public void Init()
        {
        }

        /// <summary>
        /// The id fields are instance field initializers, so they already hold their numbers here
        /// even though they are declared further down.
        /// </summary>
        public void RegistNetMessage()
        {
            NetMessageManager.registMessage(FollowUserChange, "S2C_FollowUserChange", this);
            NetMessageManager.registMessage(BeFollowedUserChange, "S2C_BeFollowedUserChange", this);

            NetMessageManager.registMessage(FollowUser, "S2C_FollowUser", this);
            NetMessageManager.registMessage(UnFollowUser, "S2C_UnFollowUser", this);
            NetMessageManager.registMessage(FollowUserChangeUpdate, "S2C_FollowUserChangeUpdate", this);

            NetMessageManager.registMessage(GetNewMessage, "S2C_GetNewMessage", this);
            NetMessageManager.registMessage(NewMessageNotice, "S2C_NewMessageNotice", this);
            NetMessageManager.registMessage(ChatSend, "S2C_ChatSend", this);
            NetMessageManager.registMessage(ChatUserQuery, "S2C_ChatUserQuery", this);

            NetMessageManager.registMessage(GetChatConf, "S2C_GetChatConf", this);

            NetMessageManager.registMessage(ChatBan, "S2C_ChatBan", this);
            NetMessageManager.registMessage(SetChatConf, "S2C_SetChatConf", this);
        }

        public void SendNetMsg(short msgid)
        {

        }

        public void PreViewData(string[] param)
        {//预览数据
        }

        private short FollowUserChange = 13041;
        private short BeFollowedUserChange = 13042;

        /// <summary>
        /// Comparison for List.Sort: higher online_state first, then newer op_timestamp first. For
        /// example, a with online_state 1 against b with 0 returns -1, so a sorts before b; with
        /// equal states, timestamps 200 against 100 also give -1. Equal on both returns 0.
        /// </summary>
        private int SortAllFollowUser(pbFollowUser a,pbFollowUser b)
        {
            if (a.online_state.Value < b.online_state.Value)
            {
                return 1;
            }
            if (a.online_state.Value > b.online_state.Value)
            {
                return -1;
            }
            if (a.op_timestamp.Value > b.op_timestamp.Value)
            {
                return -1;
            }
            if (a.op_timestamp.Value < b.op_timestamp.Value)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Sends an empty request for the full follow list; only this send lets the caller choose
        /// the cache flag for EndSend.
        /// </summary>
        public void C2S_FollowUserChange(bool cache = true)
        {
            BinaryWriter writer = GameNetManager.BeginSend(FollowUserChange, TinyNet.ClientType.Game, TinyNet.PackageType.RC4);
            GameNetManager.EndSend(TinyNet.ClientType.Game, cache);
        }

        /// <summary>
        /// Replaces the cached follow list with the server's, sorts it in place and broadcasts
        /// "AllFollowUser" with it.
        /// </summary>
        public void S2C_FollowUserChange(pbFollowUserChange pb)
        {
            allFollowUser = pb;
            allFollowUser.update_list.Sort(SortAllFollowUser);

            MessageCenter.SendMessage("AllFollowUser", new KeyValuesUpdate(string.Empty,allFollowUser));
        }

        /// <summary>
        /// Also called by the follow and unfollow handlers to refetch the follower list after a
        /// change.
        /// </summary>
        public void C2S_BeFollowedUserChange()
        {
            BinaryWriter writer = GameNetManager.BeginSend(BeFollowedUserChange, TinyNet.ClientType.Game, TinyNet.PackageType.RC4);
            GameNetManager.EndSend(TinyNet.ClientType.Game,true);

        }

        public void S2C_BeFollowedUserChange(pbFollowUserChange pb)
        {
            allBeFollowUser = pb;

            MessageCenter.SendMessage("AllBeFollowUser", new KeyValuesUpdate(string.Empty, allBeFollowUser));
        }

        private short FollowUser = 13043;

        public void C2S_FollowUser(int id)
        {
            BinaryWriter writer = GameNetManager.BeginSend(FollowUser, TinyNet.ClientType.Game, TinyNet.PackageType.RC4);
            pbId32 pb = new pbId32();
            pb.id = id;

            Serializer.Serialize<pbId32>(writer.BaseStream, pb);
            GameNetManager.EndSend(TinyNet.ClientType.Game,true);
        }

        /// <summary>
        /// Adds the followed user to the cached list, creating the container on first use, and
        /// resorts. If that user is also a follower, the first matching entry is dropped and the
        /// follower list is refetched; the loop breaks at once, so RemoveAt never shifts an index
        /// still to be read.
        /// </summary>
        public void S2C_FollowUser(pbFollowUser o)
        {
            if (allFollowUser == null)
                allFollowUser = new pbFollowUserChange();

            allFollowUser.update_list.Add(o);
            allFollowUser.update_list.Sort(SortAllFollowUser);

            if (allBeFollowUser != null)
            {
                for (int i = 0; i < allBeFollowUser.update_list.Count; i++)
                {
                    if (allBeFollowUser.update_list[i].id.Value == o.id.Value)
                    {
                        allBeFollowUser.update_list.RemoveAt(i);
                        C2S_BeFollowedUserChange();
                        break;
                    }
                }
            }

            MessageCenter.SendMessage("FollowUser", new KeyValuesUpdate(string.Empty, o));
        }

        private short UnFollowUser = 13044;

        public void C2S_UnFollowUser(int id)
        {
            BinaryWriter writer = GameNetManager.BeginSend(UnFollowUser, TinyNet.ClientType.Game, TinyNet.PackageType.RC4);
            pbId32 pb = new pbId32();
            pb.id = id;

            Serializer.Serialize<pbId32>(writer.BaseStream, pb);
            GameNetManager.EndSend(TinyNet.ClientType.Game,true);
        }

        /// <summary>
        /// Removes the first follow-list entry with the matching id and refetches the follower list
        /// only when one was removed; "UnFollowUser" is broadcast either way.
        /// </summary>
        public void S2C_UnFollowUser(pbId32 o)
        {
            for (int i = 0; i < allFollowUser.update_list.Count; i++)
            {
                if (allFollowUser.update_list[i].id.Value == o.id.Value)
                {
                    allFollowUser.update_list.RemoveAt(i);
                    C2S_BeFollowedUserChange();
                    break;
                }
            }
            MessageCenter.SendMessage("UnFollowUser", new KeyValuesUpdate(string.Empty, o));
        }

        private short FollowUserChangeUpdate = 13045;

        public void C2S_FollowUserChangeUpdate()
        {
            BinaryWriter writer = GameNetManager.BeginSend(FollowUserChangeUpdate, TinyNet.ClientType.Game, TinyNet.PackageType.RC4);
            GameNetManager.EndSend(TinyNet.ClientType.Game,false);
        }

        /// <summary>
        /// Merges each incoming entry into the cached entry with the same id via
        /// Util.IncUpdateData; incoming entries with no cached match are skipped, not added. The
        /// list is then resorted, since states or timestamps may have changed. A null or empty
        /// update list does nothing, not even a broadcast.
        /// </summary>
        public void S2C_FollowUserChangeUpdate(pbFollowUserChange o)
        {
            if (o.update_list != null && o.update_list.Count > 0)
            {
                for (int i = 0; i < o.update_list.Count; i++)
                {
                    for (int j = 0; j < allFollowUser.update_list.Count; j++)
                    {
                        if (allFollowUser.update_list[j].id.Value == o.update_list[i].id.Value)
                        {
                            Util.IncUpdateData<pbFollowUser>(allFollowUser.update_list[j], o.update_list[i]);
                            break;
                        }
                    }
                }
                allFollowUser.update_list.Sort(SortAllFollowUser);
                MessageCenter.SendMessage("UpdateFollowUser", null);
            }
        }

        private short GetNewMessage = 6001;

        public void C2S_GetNewMessage()
        {
            BinaryWriter writer = GameNetManager.BeginSend(GetNewMessage, TinyNet.ClientType.Game, TinyNet.PackageType.RC4);
            GameNetManager.EndSend(TinyNet.ClientType.Game,true);
        }

        /// <summary>
        /// When the chat view is visible and a partner is set, the batch is deep-cloned so o stays
        /// whole, and the first chat whose sender_id equals _chatingId moves from the clone into
        /// checkChat. The clone keeps o's order, so index i names the same chat in both. Example:
        /// senders [5, 9] while chatting with 9 give checkChat [9] and otherChat [5].
        /// </summary>
        public void S2C_GetNewMessage(pbChatList o)
        {
            FriendPresent f = m_presenter as FriendPresent;
            pbChatList checkChat = null;
            pbChatList otherChat = null;

            BaseView view = f.GetView("chat");
            if (view != null && view.IsHide == false)
            {
                if (f._chatingId > 0)
                {
                    otherChat = Serializer.DeepClone<pbChatList>(o);
                    for (int i = 0; i < o.list.Count; i++)
                    {
                        if(o.list[i].sender_id.GetValueOrDefault() == f._chatingId)
                        {
                            checkChat = new pbChatList();
                            checkChat.list.Add(otherChat.list[i]);
                            otherChat.list.RemoveAt(i);
                            break;
                        }
                    }
                }
            }

            // otherChat is set whenever a clone is made, so this branch means the partner's chat
            // was found; only then is the open chat told to refresh.
            if (checkChat != null && otherChat != null)
            {
                FriendChatMessageData.SaveOtherChatData(otherChat,checkChat);
                MessageCenter.SendMessage("ChatMessageReceiveUpdate", null);
            }
            else
            {
                FriendChatMessageData.SaveOtherChatData(o, null);
            }
            (m_presenter as FriendPresent).GetAllChatUserInfo();
            (m_presenter as FriendPresent).FriendCheckChatBtnRedPoint();
        }

        private short NewMessageNotice = 6002;

        /// <summary>
        /// The notice body is ignored. If the friend view is open and visible, messages are fetched
        /// at once; otherwise _newChatMessage is set on the main presenter.
        /// </summary>
        public void S2C_NewMessageNotice(object o)
        {
            //如果当前为聊天页面打开主界面时要刷新一下
            BaseView view = (m_presenter as FriendPresent).GetView("friend");
            if (view != null && view.IsOpen && view.IsHide == false)
                C2S_GetNewMessage();
            else
            {
                MainPresent main = PresenterMgr.Instance.GetPresenter<MainPresent>("main");
                main._newChatMessage = true;
            }

            MessageCenter.SendMessage("NewChatMessage", new KeyValuesUpdate("new",null));
        }

        private short ChatSend = 6003;

        /// <summary>
        /// Keeps the text in context, since S2C_ChatSend builds the local record from it rather
        /// than from the reply.
        /// </summary>
        public void C2S_ChatSend(int id,string content)
        {
            BinaryWriter writer = GameNetManager.BeginSend(ChatSend, TinyNet.ClientType.Game, TinyNet.PackageType.RC4);
            pbChatSend pb = new pbChatSend();
            pb.user_id = id;
            pb.content = content;
            context = content;

            Serializer.Serialize<pbChatSend>(writer.BaseStream, pb);
            GameNetManager.EndSend(TinyNet.ClientType.Game,true);
        }

        /// <summary>
        /// Builds the local record from context, stamped with server time, with the current
        /// _chatingId as sender_id. It depends on context still holding the text of the
        /// acknowledged send; a second C2S_ChatSend before this reply replaces it.
        /// </summary>
        public void S2C_ChatSend(object o)
        {
            FriendPresent friend = m_presenter as FriendPresent;
            pbChatList list = new pbChatList();
            list.timestamp = TimeManager.Instance.ServerTimeStamp;
            pbChat pb = new pbChat();
            pb.sender_id = friend._chatingId;
            pbChatMessage pbChatMessage = new pbChatMessage();
            pbChatMessage.content = context;
            pbChatMessage.timestamp = list.timestamp;
            pb.msg.Add(pbChatMessage);
            list.list.Add(pb);

            FriendChatMessageData.SaveMyChatData(list,friend._chatingId);
            MessageCenter.SendMessage("ChatMessageSendSuccess", null);

        }

        private short ChatBan = 6004;

        public void C2S_ChatBan(int type,int id)
        {
            BinaryWriter writer = GameNetManager.BeginSend(ChatBan, TinyNet.ClientType.Game, TinyNet.PackageType.RC4);
            pbChatBan pb = new pbChatBan();
            pb.type = type;
            pb.user_id = id;
            Serializer.Serialize<pbChatBan>(writer.BaseStream, pb);
            GameNetManager.EndSend(TinyNet.ClientType.Game,true);
        }

        /// <summary>
        /// Type 0 broadcasts "BanUser" keyed "UnBan" with the reply; any other type sends "Ban"
        /// with no payload.
        /// </summary>
        public void S2C_ChatBan(pbChatBan o)
        {
            if (o.type.Value == 0)//解除禁聊
                MessageCenter.SendMessage("BanUser", new KeyValuesUpdate("UnBan",o));
            else//禁聊
                MessageCenter.SendMessage("BanUser", new KeyValuesUpdate("Ban",null));
        }
        private short ChatUserQuery = 6005;

        /// <summary>
        /// With no list given, queries every id in allSortChatId, copied by AddRange into a new
        /// list; an empty list still sends a request with no ids.
        /// </summary>
        public void C2S_ChatUserQuery(List<int> ids = null)
        {
            if (ids == null)
            {
                ids = new List<int>();
                ids.AddRange(FriendChatMessageData.AllLocalChat.allSortChatId);
            }

            BinaryWriter writer = GameNetManager.BeginSend(ChatUserQuery, TinyNet.ClientType.Game, TinyNet.PackageType.RC4);
            pbChatUserQuery pb = new pbChatUserQuery();
            pb.ids.AddRange(ids);

            Serializer.Serialize<pbChatUserQuery>(writer.BaseStream, pb);
            GameNetManager.EndSend(TinyNet.ClientType.Game,true);

        }

        public void S2C_ChatUserQuery(pbChatUserQuery o)
        {
            MessageCenter.SendMessage("ChatUserInfo", new KeyValuesUpdate(string.Empty,o));

        }

        private short GetChatConf = 6006;

        public void C2S_GetChatConf()
        {
            BinaryWriter writer = GameNetManager.BeginSend(GetChatConf, TinyNet.ClientType.Game, TinyNet.PackageType.RC4);
            GameNetManager.EndSend(TinyNet.ClientType.Game,true);
        }

        public void S2C_GetChatConf(pbChatConf o)
        {
            MessageCenter.SendMessage("GetChatConf", new KeyValuesUpdate(string.Empty,o));
        }

        private short SetChatConf = 6007;

        public void C2S_SetChatConf(int type)
        {
            BinaryWriter writer = GameNetManager.BeginSend(SetChatConf, TinyNet.ClientType.Game, TinyNet.PackageType.RC4);
            pbChatConf pb = new pbChatConf();
            pb.type = type;
            Serializer.Serialize<pbChatConf>(writer.BaseStream, pb);
            GameNetManager.EndSend(TinyNet.ClientType.Game,true);
        }

        public void S2C_SetChatConf(pbChatConf o)
        {
            MessageCenter.SendMessage("SetChatConf", new KeyValuesUpdate(string.Empty,o));
        }
    }
}
