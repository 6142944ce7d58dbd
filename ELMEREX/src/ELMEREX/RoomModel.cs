/*
 * Keeps the client's copy of a multiplayer game room and exchanges room messages with the game
 * server. Outgoing C2S_ methods open a packet with GameNetManager.BeginSend under one of the
 * message ids, write an optional protobuf body to its BaseStream, and finish with EndSend.
 * RegistNetMessage registers each incoming id with the name of its S2C_ handler. The snapshot in
 * Room is replaced by S2C_InitRoom and S2C_CheckRoom and patched in place by S2C_RoomChange, while
 * _lastRoom keeps a deep-cloned baseline so that rule changes can be reported. Join, leave, chat
 * and rule notices all reach ChatDatas through AddMsg, which raises OnChatMsg, and the last saved
 * fight rule is kept in a file that C2S_CreateRoom reads back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.IO;
using DG.Tweening;
using ProtoBuf;
using protobuf;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace ELMEREX
{
    /// <summary>
    /// 房间模块Model 发送协议和处理返回协议
    /// </summary>
    public class RoomModel : IModel
    {
        /// <summary>
        /// Message ids used both for outgoing requests and for incoming replies; RegistNetMessage
        /// registers every one of these except Rule for an incoming handler.
        /// </summary>
        public const short RoomInit = 2001;
        public const short RoomChange = 2002;
        public const short RoomCreate = 2003;
        public const short JoinRoom = 2004;
        public const short LeaveRoom = 2005;
        public const short StartGame = 2006;
        public const short GetRooms = 2007;
        public const short RoomInvite = 2011;
        public const short RefuseInvite = 2012;
        public const short InviteAck = 2013;
        public const short KickPlayer = 2014;
        public const short Chat = 2015;
        public const short InvitePush = 2016;
        public const short Ready = 2017;
        public const short CancelReady = 2018;
        public const short Rule = 2019;//游戏规则设置协议
        public const short CheckRoom = 2020;


        /// <summary>
        /// Current room snapshot: match_role_change.update_list holds the players, and IsHost,
        /// S2C_LeaveRoom and S2C_KickPlayer treat index 0 as the host. It stays null until
        /// S2C_InitRoom runs, or until S2C_CheckRoom receives a room with an id.
        /// </summary>
        public pbRoom Room;

        /// <summary>
        /// Chat history for the room view. Within this class it is cleared only by S2C_InitRoom,
        /// and every entry is appended through AddMsg.
        /// </summary>
        public List<ChatData> ChatDatas = new List<ChatData>();
        /// <summary>
        /// Inviter ids whose invite pushes S2C_InvitePush drops. Entries are added by
        /// AddToBlackList and removed later by its timer callback.
        /// </summary>
        List<int?> _blackList = new List<int?>();
        /// <summary>
        /// Baseline for CompareDiffAndAddMsg, taken as a deep clone so that in-place patches to
        /// Room leave it unchanged; if it shared Room's reference, every comparison would find the
        /// values equal.
        /// </summary>
        private pbRoom _lastRoom;//中转房间信息
        private Presenter m_presenter;
        /// <summary>
        /// Raised by S2C_RoomChange after the player list is merged and before the rule-change
        /// notices are added.
        /// </summary>
        public System.Action OnRoomChange;
        /// <summary>
        /// Raised by AddMsg once for each appended message, so a single room change can raise it
        /// several times.
        /// </summary>
        public System.Action OnChatMsg;
        /// <summary>
        /// Read by S2C_LeaveRoom to choose which tip to show; nothing in this class sets it.
        /// </summary>
        public bool IsSelfLeave = false;
        public RoomModel()
        {
        }

        public Presenter presenter { get { return m_presenter; } set { m_presenter = value; } }

        public string Name { get { return "room"; } }

        public void Clear()
        {
        }

        public void Init()
        {
        }

        /// <summary>
        /// 注册网络事件
        /// </summary>
        public  void RegistNetMessage()
        {
            // Each string names an S2C_ method of this class. The names do not always follow the
            // constant: InviteAck goes to S2C_InviteRefused, and RoomInvite goes to S2C_Invite.
            NetMessageManager.registMessage(RoomModel.RoomInit, "S2C_InitRoom", this);
            NetMessageManager.registMessage(RoomModel.RoomChange, "S2C_RoomChange", this);
            NetMessageManager.registMessage(RoomModel.GetRooms, "S2C_GetRooms", this);
            NetMessageManager.registMessage(RoomModel.RoomCreate, "S2C_CreateRoom", this);
            NetMessageManager.registMessage(RoomModel.JoinRoom, "S2C_JoinRoom", this);
            NetMessageManager.registMessage(RoomModel.LeaveRoom, "S2C_LeaveRoom", this);
            NetMessageManager.registMessage(RoomModel.StartGame, "S2C_StartGame", this);
            NetMessageManager.registMessage(RoomModel.InviteAck, "S2C_InviteRefused", this);
            NetMessageManager.registMessage(RoomModel.KickPlayer, "S2C_KickPlayer", this);
            NetMessageManager.registMessage(RoomModel.Chat, "S2C_Chat", this);
            NetMessageManager.registMessage(RoomModel.InvitePush, "S2C_InvitePush", this);
            NetMessageManager.registMessage(RoomModel.RoomInvite, "S2C_Invite", this);
            NetMessageManager.registMessage(RoomModel.RefuseInvite, "S2C_RefuseInvite", this);
            NetMessageManager.registMessage(RoomModel.CheckRoom, "S2C_CheckRoom", this);
            NetMessageManager.registMessage(RoomModel.Ready, "S2C_Ready", this);
            NetMessageManager.registMessage(RoomModel.CancelReady, "S2C_CancelReady", this);



        }

        public void SendNetMsg(short msgid)
        {
        }


        public void PreViewData(string[] param)
        {
        }

        /// <summary>
        /// The single path into ChatDatas; the entry is appended before OnChatMsg fires, so a
        /// listener finds the new message at the end of the list.
        /// </summary>
        public void AddMsg(ChatData msg)
        {
            ChatDatas.Add(msg);
            //刷新聊天区
            if (OnChatMsg != null)
            {
                OnChatMsg();
            }
        }


        public void C2S_CreateRoom(pbFightRule rule)
        {
            // The rule is the whole body of the RoomCreate packet, and it must be serialized
            // between BeginSend and EndSend.
            BinaryWriter stream = GameNetManager.BeginSend(RoomCreate);
            Serializer.Serialize(stream.BaseStream, rule);
            GameNetManager.EndSend();
            // Called right after EndSend, without waiting for any reply from the server.
            ThinkingGameInterface.Instance.CreateRoom();
        }

        /// <summary>
        /// Chooses the rule to send: the file written by C2S_SaveRule if it can be read, otherwise
        /// the configured default from GetDefaultFightRule.
        /// </summary>
        public void C2S_CreateRoom()
        {
            pbFightRule rule = null;
            if (File.Exists(PathUtil.GameRuleSettingPath))
            {
                try
                {
                    // The whole file is read into memory first, so the file handle is released
                    // before deserialization starts.
                    using (MemoryStream fs = new MemoryStream((File.ReadAllBytes(PathUtil.GameRuleSettingPath))))
                    {
                        rule = Serializer.Deserialize<pbFightRule>(fs);
                    }
                }
                catch
                {
                    // Any exception from reading or deserializing lands here; the file is deleted
                    // so that later calls skip straight to the default rule.
                    File.Delete(PathUtil.GameRuleSettingPath);
                    rule = GetDefaultFightRule();
                }
            }
            else
            {
                rule = GetDefaultFightRule();
            }
            

            C2S_CreateRoom(rule);
        }

        /// <summary>
        /// Compares against the logged-in user's id from UserModel; a null uid never matches a
        /// non-null local id.
        /// </summary>
        public bool IsLocal(int? uid)
        {
            UserPresent u = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
            UserModel um = u.GetModel<UserModel>();
            return um.userInfo.id == uid;
        }

        /// <summary>
        /// The host is whoever sits at index 0 of the player list, and with no uid the local user
        /// is tested. Room must already be set, because it is dereferenced without a check.
        /// </summary>
        public bool IsHost(int? uid = null)
        {
            // With an empty player list there is no host, so false is returned before index 0 is
            // read.
            if (Room.match_role_change.update_list.Count == 0)
                return false;
            if (uid == null)
            {
                UserPresent u = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
                UserModel um = u.GetModel();
                return Room.match_role_change.update_list[0].id == um.userInfo.id;
            }
            else
            {
                return Room.match_role_change.update_list[0].id == uid;
            }
        }


        public void C2S_JoinRoom(ulong? id)
        {
            BinaryWriter stream = GameNetManager.BeginSend(JoinRoom);
            // The join request carries only the room id inside an otherwise empty pbRoom.
            pbRoom room = new pbRoom();
            room.id = id;
            Serializer.Serialize(stream.BaseStream, room);
            GameNetManager.EndSend();
            ThinkingGameInterface.Instance.AcceptRoom();
        }

        /// <summary>
        /// Sends LeaveRoom only when the local user appears in Room's player list. Otherwise no
        /// packet is sent, and any views this model's presenter has open are closed locally.
        /// </summary>
        public void C2S_LeaveRoom()
        {
            if (IsInRoom())
            {
                BinaryWriter stream = GameNetManager.BeginSend(LeaveRoom);
                GameNetManager.EndSend();
            }
            else if (this.presenter.HasOpenView())
            {
                this.presenter.CloseAllView();
            }
        }

        /// <summary>
        /// Bodyless request; BeginSend and EndSend alone make up the packet. C2S_GetRooms,
        /// C2S_Ready, C2S_CheckRoom and C2S_CancelReady follow the same pattern.
        /// </summary>
        public void C2S_StartGame()
        {
            BinaryWriter stream = GameNetManager.BeginSend(StartGame);
            GameNetManager.EndSend();
        }

        public void C2S_GetRooms()
        {
            BinaryWriter stream = GameNetManager.BeginSend(GetRooms);
            GameNetManager.EndSend();
        }

        public void C2S_Invite(int id)
        {
            BinaryWriter stream = GameNetManager.BeginSend(RoomInvite);
            // The invited user's id is wrapped in pbId32, the same wrapper C2S_KickPlayer uses.
            pbId32 data = new pbId32();
            data.id = id;
            Serializer.Serialize(stream.BaseStream, data);
            GameNetManager.EndSend();
            ThinkingGameInterface.Instance.InviteRoom();
        }

        public void C2S_RefuseInvite(ulong roomId)
        {
            BinaryWriter stream = GameNetManager.BeginSend(RefuseInvite);
            // Refusal is keyed by the 64-bit room id in pbId64Fix rather than by the inviter's
            // user id.
            pbId64Fix data = new pbId64Fix();
            data.id = roomId;
            Serializer.Serialize(stream.BaseStream, data);
            GameNetManager.EndSend();
        }

        public void C2S_KickPlayer(int id)
        {
            BinaryWriter stream = GameNetManager.BeginSend(KickPlayer);
            pbId32 data = new pbId32();
            data.id = id;
            Serializer.Serialize(stream.BaseStream, data);
            GameNetManager.EndSend();
        }

        /// <summary>
        /// Uses the two-argument EndSend overload with ClientType.Game and false, like
        /// C2S_SaveRule, instead of the parameterless call used by the other requests.
        /// </summary>
        public void C2S_Chat(pbRoomChat roomChat)
        {
            BinaryWriter stream = GameNetManager.BeginSend(Chat);
            Serializer.Serialize(stream.BaseStream, roomChat);
            GameNetManager.EndSend(TinyNet.ClientType.Game, false);
        }

        public void C2S_Ready()
        {
            BinaryWriter stream = GameNetManager.BeginSend(Ready);
            GameNetManager.EndSend();
        }

        public void C2S_CheckRoom()
        {
            BinaryWriter stream = GameNetManager.BeginSend(CheckRoom);
            GameNetManager.EndSend();
        }

        public void C2S_CancelReady()
        {
            BinaryWriter stream = GameNetManager.BeginSend(CancelReady);
            GameNetManager.EndSend();
        }

        /// <summary>
        /// 客户端发送规则给服务器，服务器不改变规则，直接返回，由于有客户端预测，所以不会有延时的问题，另外规则每一局都需要发送
        /// </summary>
        /// <param name="rule"></param>
        public void C2S_SaveRule(pbFightRule rule)
        {
            // The packet goes out first and the local copy is written afterwards; this file is the
            // one C2S_CreateRoom loads for the next room.
            BinaryWriter stream = GameNetManager.BeginSend(Rule);
            Serializer.Serialize(stream.BaseStream, rule);
            GameNetManager.EndSend(TinyNet.ClientType.Game, false);
            //保存到本地
            using (MemoryStream fs = new MemoryStream())
            {
                // The rule is serialized into a MemoryStream so that the bytes can be written to
                // disk in one WriteAllBytes call.
                Serializer.Serialize(fs, rule);
                if (File.Exists(PathUtil.GameRuleSettingPath))
                {
                    File.Delete(PathUtil.GameRuleSettingPath);
                }
                File.WriteAllBytes(PathUtil.GameRuleSettingPath, fs.ToArray());
            }
        }

        #region ================================SERVER PACKAGE==================================
        private void S2C_CreateRoom(object o = null)
        {

        }

        public void S2C_Ready(object o)
        {
        }

        public void S2C_CancelReady(object o)
        {
        }

        public void S2C_Invite(pbId32 id)
        {

        }
        /// <summary>
        /// Replaces the whole room state. It clears the chat, stores the room, takes a new diff
        /// baseline, posts a rule summary, resets the open views to a freshly opened room view, and
        /// switches the battle type to Default.
        /// </summary>
        private void S2C_InitRoom(pbRoom room)
        {
            ChatDatas.Clear();
            Room = room;
            // The baseline is cloned before AddAllRuleMsg runs, so it holds the rule exactly as
            // the server sent it.
            _lastRoom = ProtoBuf.Serializer.DeepClone<pbRoom>(room);
            // Runs after ChatDatas.Clear, so the rule summary becomes the first entry of the new
            // history.
            AddAllRuleMsg();
            FinishPresent finishPresent = PresenterMgr.Instance.GetPresenter<FinishPresent>("finish");
            // If the finish view is still open, the main scene is rebuilt before the views are
            // closed.
            if (finishPresent.HasOpenView())
            {
                MainPresent mPresenter = PresenterMgr.Instance.GetPresenter<MainPresent>("main");
                mPresenter.InitMainScene();
            }

            // Every view except room and nettips is closed; the room view is then closed and
            // opened again so that it starts from the new state.
            List<string> ignoreView = new List<string>() { "room", "nettips" };
            PresenterMgr.Instance.CloseAllViews(ignoreView);
            RoomPresent roomPresent = PresenterMgr.Instance.GetPresenter<RoomPresent>("room");
            if (roomPresent.HasOpenView())
            {
                roomPresent.CloseAllView();
            }
            roomPresent.OpenView("room");
            BattleManager.battleType = BattleType.Default;
        }

        /// <summary>
        /// Applies a partial update to Room. The rule is merged, roles in update_list are added or
        /// merged by id, and ids in delete_list are removed, each join and leave posting a chat
        /// notice. Rule changes are then reported against the baseline.
        /// </summary>
        private void S2C_RoomChange(pbRoom room)
        {
            //规则
            Util.IncUpdateData(Room.rule, room.rule);
            // Without match_role_change the player list is left untouched, and only the rule merge
            // and diff take effect.
            if (room.match_role_change != null)
            {
                // Example: Room holds ids 5 and 7 and the update lists 7 and 9. Id 7 is merged
                // into the existing role, while 9 is appended with a join notice and so ends up
                // last, which leaves the host at index 0 unchanged.
                for (int i = 0; i < room.match_role_change.update_list.Count; i++)
                {
                    pbRoomRole role = room.match_role_change.update_list[i];
                    pbRoomRole oldRole = Room.match_role_change.update_list.Find(s => role.id == s.id);
                    if (oldRole == null)
                    {
                        Room.match_role_change.update_list.Add(role);
                        ChatData data = new ChatData();
                        data.MsgType = 0;
                        data.Content = string.Format("<color=#835C49FF>玩家【{0}】加入了房间</color>", role.nickname);
                        AddMsg(data);
                    }
                    else
                    {
                        Util.IncUpdateData(oldRole, role);
                        // The goods list is replaced as a whole, but only when the update carries
                        // items; an empty list in the update leaves the old goods in place.
                        if (role.goods_list.Count > 0)
                        {
                            oldRole.goods_list.Clear();                            
                            for (int j = 0; j < role.goods_list.Count; j++)
                            {
                                oldRole.goods_list.Add(role.goods_list[j]);
                            }
                        }
                    }
                }
                // A delete id that is not in the list is ignored, so no leave notice is posted for
                // it.
                for (int i = 0; i < room.match_role_change.delete_list.Count; i++)
                {
                    int id = room.match_role_change.delete_list[i];
                    pbRoomRole oldRole = Room.match_role_change.update_list.Find(s => id == s.id);
                    if (oldRole != null)
                    {
                        Room.match_role_change.update_list.Remove(oldRole);
                        ChatData data = new ChatData();
                        data.MsgType = 0;
                        data.Content = string.Format("<color=#835C49FF>玩家【{0}】离开了房间</color>", oldRole.nickname);
                        AddMsg(data);
                    }
                }
            }
            if (OnRoomChange != null)
            {
                OnRoomChange();
            }
            //和上一次的房间信息做比较，找出修改的地方添加到聊天历史记录上            
            CompareDiffAndAddMsg(Room);
        }

        private void S2C_GetRooms(pbRoomList RoomList)
        {

        }
        private void S2C_JoinRoom(object o = null)
        {

        }
        /// <summary>
        /// Shows a tip and returns to the main view. Room is not cleared here, so the host nickname
        /// at index 0 is still readable.
        /// </summary>
        private void S2C_LeaveRoom(object o = null)
        {
            UserPresent u = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
            UserModel um = u.GetModel();
            TipsPresent tipPresenter = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
            TipsParam param = new TipsParam();
            param.Type = TipsType.Default;
            //判断自己是不是房主
            if (IsSelfLeave)
            {
                // IsHost with the local id is true when the local user is at index 0. A non-host
                // who left gets room_16 with the host's nickname, and every other case gets
                // room_9.
                if (!IsHost(um.userInfo.id))
                {
                    param.Key = "room_16";
                    param.Formats = new object[] { Room.match_role_change.update_list[0].nickname };
                    tipPresenter.ShowTip(param);
                }
                else
                {
                    param.Key = "room_9";
                    tipPresenter.ShowTip(param);
                }
            }
            else
            {
                param.Key = "room_9";
                tipPresenter.ShowTip(param);
            }
            PresenterMgr.Instance.CloseView("room");
            PresenterMgr.Instance.OpenView("main");
        }
        private void S2C_StartGame(object o = null)
        {
        }
        /// <summary>
        /// The refusal reports the refusing user's id. The tip is shown only if that id matches a
        /// friend in RoomPresent.Friends, and only for the first match.
        /// </summary>
        private void S2C_InviteRefused(pbId32 id)
        {
            // Assumes this model's presenter is a RoomPresent; if it is not, the as cast yields
            // null.
            RoomPresent presenter = this.presenter as RoomPresent;
            for (int i = 0; i < presenter.Friends.Count; i++)
            {
                RoomFriendData friend = presenter.Friends[i];
                if (friend.FUser != null && friend.FUser.id == id.id)
                {
                    TipsPresent tipPresenter = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                    TipsParam param = new TipsParam();
                    param.Type = TipsType.Default;
                    param.Key = "room_8";
                    param.Formats = new object[] { presenter.Friends[i].FUser.nickname };
                    tipPresenter.ShowTip(param);
                    break;
                }
            }
        }
        
        private void S2C_KickPlayer(pbId32 id)
        {
            UserPresent u = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
            UserModel um = u.GetModel();
            // Only a kick aimed at the local user is handled here; a kick aimed at anyone else
            // does nothing in this method.
            if (um.userInfo.id == id.id)
            {
                PresenterMgr.Instance.CloseView("room");
                PresenterMgr.Instance.OpenView("main");
                TipsPresent tipPresenter = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                TipsParam param = new TipsParam();
                param.Type = TipsType.Default;
                param.Key = "room_39";
                // The tip is formatted with the nickname at index 0, which this class treats as
                // the host.
                param.Formats = new object[] { Room.match_role_change.update_list[0].nickname };
                tipPresenter.ShowTip(param);
            }

        }

        /// <summary>
        /// Resolves the sender's nickname from the current player list; if the sender is not in the
        /// list, the nickname stays empty.
        /// </summary>
        private void S2C_Chat(pbRoomChat roomChat)
        {
            //找到对应的玩家昵称
            ChatData data = new ChatData();
            data.Id = roomChat.user_id;
            data.NickName = string.Empty;
            for (int i = 0; i < Room.match_role_change.update_list.Count; i++)
            {
                if (Room.match_role_change.update_list[i].id == roomChat.user_id)
                {
                    data.NickName = Room.match_role_change.update_list[i].nickname;
                    break;
                }
            }
            data.Content = roomChat.msg;
            // A user_id of -1 gives MsgType 0, the same type used for join, leave and rule
            // notices. Any other sender gives MsgType 1.
            if (data.Id == -1)
            {
                data.MsgType = 0;
            }
            else
            {
                data.MsgType = 1;
            }
            AddMsg(data);
        }

        /// <summary>
        /// Opens the invite view only after passing every guard in order: the inviter is not
        /// blacklisted, no battle is running, no guide is active, the match view is closed, this
        /// model's own views are closed, and the main presenter is not loading. Any failed guard
        /// drops the invite silently.
        /// </summary>
        private void S2C_InvitePush(pbRoomInvite roomInvite)
        {
            if (_blackList.Contains(roomInvite.user_id))
            {
                return;
            }
            if (BattleManager.Instance.CurrentBattle != null)
            {
                return;
            }
            if (GuideManager.Instance != null && GuideManager.Instance.IsOnGuide())
            {
                return;
            }
            MatchPresent matchPresenter = PresenterMgr.Instance.GetPresenter<MatchPresent>("match");
            if (matchPresenter.HasOpenView())
            {
                return;
            }
            //如果已经在房间中就不能接受
            if (presenter.HasOpenView())
            {
                return;
            }
            //如果还没有完全加载完，也不能接受，防止上一局结算界面和进入房间的提示同时出现
            MainPresent mPresenter = PresenterMgr.Instance.GetPresenter<MainPresent>("main");
            if (mPresenter.Loading)
            {
                return;
            }
            RoomPresent roomPresenter = PresenterMgr.Instance.GetPresenter<RoomPresent>("room");
            // An invite view that is already open is closed first, so a newer invite replaces the
            // older one instead of stacking on it.
            roomPresenter.CloseView("invite");
            roomPresenter.InviteData = roomInvite;
            roomPresenter.OpenView("invite");
        }

        private void S2C_RefuseInvite(object o = null)
        {

        }


        /// <summary>
        /// With the room view open, the views are simply reset to the room view. Otherwise, a room
        /// carrying an id is stored and AutoOpenRoom is flagged on the main presenter, and then all
        /// views are destroyed and the main scene is rebuilt.
        /// </summary>
        private void S2C_CheckRoom(pbRoom room)
        {
            RoomPresent roomPresenter = PresenterMgr.Instance.GetPresenter<RoomPresent>("room");
            if (roomPresenter.HasOpenView())
            {
                roomPresenter.CloseAllView();
                roomPresenter.OpenView("room");
            }
            else
            {
                //需要打开房间界面
                if (room.id != null)
                {
                    // Unlike S2C_InitRoom, this path neither takes a new _lastRoom baseline nor
                    // clears ChatDatas.
                    Room = room;
                    MainPresent mpresenter = PresenterMgr.Instance.GetPresenter<MainPresent>("main");
                    mpresenter.AutoOpenRoom = true;
                }
                PresenterMgr.Instance.DestroyAllViews();
                MainPresent mPresenter = PresenterMgr.Instance.GetPresenter<MainPresent>("main");
                mPresenter.InitMainScene();
            }
        }

        #endregion

        /// <summary>
        /// Linear search of the player list for the local user id; returns false when no room has
        /// been received.
        /// </summary>
        private bool IsInRoom()
        {
            if (Room == null)
                return false;
            UserPresent u = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
            UserModel um = u.GetModel();

            for (int i = 0; i < Room.match_role_change.update_list.Count; i++)
            {
                if (Room.match_role_change.update_list[i].id == um.userInfo.id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// With no id the local user is checked. A player counts as ready only when ready equals 1,
        /// and an id missing from the list also yields false.
        /// </summary>
        public bool IsReady(int? id = null)
        {
            if (Room == null)
                return false;
            UserPresent u = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
            UserModel um = u.GetModel();
            if (id == null)
            {
                id = um.userInfo.id;
            }
            for (int i = 0; i < Room.match_role_change.update_list.Count; i++)
            {
                if (Room.match_role_change.update_list[i].id == id)
                {
                    return (Room.match_role_change.update_list[i].ready == 1);
                }
            }
            return false;
        }
        //玩家被T出房间后，5分钟内不能被邀请
        public void AddToBlackList(int? uid)
        {
            // _blackList is a List, so adding the same uid twice stores two entries, and each
            // RemoveFromBlackList call removes only one of them.
            _blackList.Add(uid);
            TimerItem temp = TimeManager.Instance.GetTimer("BL_" + uid);
            // The timer is looked up by the key "BL_" plus the uid, and the uid is passed through
            // as the callback argument.
            temp.RegistCallBack(300, 1, RemoveFromBlackList, uid);
        }

        private void RemoveFromBlackList(object o)
        {
            // The callback argument arrives as object and is converted back to an int so that it
            // matches the stored entry.
            int? uid = Convert.ToInt32(o);
            _blackList.Remove(uid);
        }

        /// <summary>
        /// Builds the fallback rule from config entry (1, 1). Several fields have different names
        /// in the config: dice comes from dice_limit, event_prop_back_clear from event_clear, and
        /// prop_back_clear from prop_clear.
        /// </summary>
        public pbFightRule GetDefaultFightRule()
        {
            config_fight_rule data = Data.GetRule(1, 1);
            pbFightRule rule = new pbFightRule
            {
                time = data.time,
                item_visual = data.item_visual,
                hp_visual = data.hp_visual,
                hp_limit = data.hp_limit,
                act_skill = data.act_skill,
                pass_skill = data.pass_skill,
                ack_num = data.ack_num,
                heal_num = data.heal_num,
                shield_num = data.shield_num,
                shield_limit = data.shield_limit,
                dice = data.dice_limit,
                theme = data.theme,
                robot = data.robot,
                event_prop_back_clear = data.event_clear,
                prop_back_clear = data.prop_clear
            };
            return rule;
        }

        /// <summary>
        /// Builds a single multi-line rich-text chat entry that lists the current rule's values.
        /// Active skill, passive skill and the two clear flags are left out of this summary.
        /// </summary>
        private void AddAllRuleMsg()
        {
            ChatData data = new ChatData();
            // This outer grey color tag stays open across all the lines and is closed only by the
            // extra </color> on the robot line.
            data.Content = string.Format("<color=#837575FF>{0}:\n", Data.GetLanguageValue("room_35"));
            string strKey = Data.GetLanguageValue("room_19");
            data.Content += string.Format("{0}: <color=#D24311FF>{1}s</color>\n", strKey, Room.rule.time);
            string strValue;
            // A nullable flag that is null counts as not equal to 1, so null and 0 both select
            // roomsetting_3.
            if (Room.rule.item_visual == 1)
                strValue = Data.GetLanguageValue("roomsetting_2");
            else
                strValue = Data.GetLanguageValue("roomsetting_3");
            strKey = Data.GetLanguageValue("room_17");
            data.Content += string.Format("{0}: <color=#D24311FF>{1}</color>\n", strKey, strValue);
            if (Room.rule.hp_visual == 1)
                strValue = Data.GetLanguageValue("roomsetting_2");
            else strValue = Data.GetLanguageValue("roomsetting_3");
            strKey = Data.GetLanguageValue("room_18");
            data.Content += string.Format("{0}: <color=#D24311FF>{1}</color>\n", strKey, strValue);
            strKey = Data.GetLanguageValue("room_20");
            data.Content += string.Format("{0}: <color=#D24311FF>{1}</color>\n", strKey, Room.rule.hp_limit);
            strKey = Data.GetLanguageValue("room_21");
            data.Content += string.Format("{0}: <color=#D24311FF>{1}</color>\n", strKey, Room.rule.ack_num);
            strKey = Data.GetLanguageValue("room_23");
            data.Content += string.Format("{0}: <color=#D24311FF>{1}</color>\n", strKey, Room.rule.heal_num);
            strKey = Data.GetLanguageValue("room_22");
            data.Content += string.Format("{0}: <color=#D24311FF>{1}</color>\n", strKey, Room.rule.shield_num);
            strKey = Data.GetLanguageValue("room_30");
            data.Content += string.Format("{0}: <color=#D24311FF>{1}</color>\n", strKey, Room.rule.shield_limit);

            strValue = Data.GetLanguageValue("room_33");
            // Dice 0 shows the room_33 text; any other value is used as a key into
            // Data.Fight_dices to find the dice's name.
            if (Room.rule.dice != 0)
            {
                config_fight_dice tempData = Data.Fight_dices[Room.rule.dice.Value];
                strValue = Data.GetLanguageValue(tempData.name);
            }
            strKey = Data.GetLanguageValue("room_24");
            data.Content += string.Format("{0}: <color=#D24311FF>{1}</color>\n", strKey, strValue);

            strValue = Data.GetLanguageValue("room_33");
            if (Room.rule.theme != 0)
            {
                // An unknown theme id is replaced in Room.rule itself with the first configured
                // theme before the lookup, so the summary always shows a configured theme name.
                if (!Data.Themes.ContainsKey(Room.rule.theme.Value))
                {
                    Room.rule.theme = Data.Themes.Keys.First();
                }
                config_theme themeData = Data.Themes[Room.rule.theme.Value];
                strValue = Data.GetLanguageValue(themeData.name);
            }
            strKey = Data.GetLanguageValue("room_25");
            data.Content += string.Format("{0}: <color=#D24311FF>{1}</color>\n", strKey, strValue);

            if (Room.rule.robot == 1)
                strValue = Data.GetLanguageValue("room_31");
            else strValue = Data.GetLanguageValue("room_32");
            strKey = Data.GetLanguageValue("room_26");
            data.Content += string.Format("{0}: <color=#D24311FF>{1}</color></color>\n", strKey, strValue);
            AddMsg(data);
        }

        /// <summary>
        /// 比较房间信息和上一次的房间信息，如果有变化，就添加变化提示日志
        /// </summary>
        /// <param name="newRoom"></param>

        private void CompareDiffAndAddMsg(pbRoom newRoom)
        {
            // Without a baseline there is nothing to compare against, so no notices are posted.
            if (_lastRoom == null)
                return;
            ChatData data = null;
            string strKey = string.Empty;
            // When rule is null, both the comparison and the baseline refresh are skipped, and
            // _lastRoom stays as it was.
            if (newRoom.rule != null)
            {
                if (newRoom.rule.time != null)
                {
                    // Each field is compared only when it is non-null. Example: with a baseline
                    // time of 60 and a merged time of 90, one notice reading "90s" is posted, the
                    // baseline becomes 90 at the end, and a later update that keeps 90 posts
                    // nothing.
                    if (newRoom.rule.time != _lastRoom.rule.time)
                    {
                        data = new ChatData();
                        strKey = Data.GetLanguageValue("room_19");
                        data.Content = string.Format("<color=#837575FF>{0}:<color=#D24311FF>{1}s</color></color>", strKey, newRoom.rule.time);
                        AddMsg(data);
                    }
                }
                if (newRoom.rule.item_visual != null)
                {
                    if (newRoom.rule.item_visual != _lastRoom.rule.item_visual)
                    {
                        data = new ChatData();
                        string strValue;
                        if (newRoom.rule.item_visual == 1)
                            strValue = Data.GetLanguageValue("roomsetting_2");
                        else
                            strValue = Data.GetLanguageValue("roomsetting_3");
                        strKey = Data.GetLanguageValue("room_17");
                        data.Content = string.Format("<color=#837575FF>{0}: <color=#D24311FF>{1}</color></color>", strKey, strValue);
                        AddMsg(data);
                    }
                }
                if (newRoom.rule.hp_visual != null)
                {
                    if (newRoom.rule.hp_visual != _lastRoom.rule.hp_visual)
                    {
                        data = new ChatData();
                        string strValue;
                        if (newRoom.rule.hp_visual == 1)
                            strValue = Data.GetLanguageValue("roomsetting_2");
                        else
                            strValue = Data.GetLanguageValue("roomsetting_3");
                        strKey = Data.GetLanguageValue("room_18");
                        data.Content = string.Format("<color=#837575FF>{0}: <color=#D24311FF>{1}</color></color>", strKey, strValue);
                        AddMsg(data);
                    }
                }
                if (newRoom.rule.hp_limit != null)
                {
                    if (newRoom.rule.hp_limit != _lastRoom.rule.hp_limit)
                    {
                        data = new ChatData();
                        strKey = Data.GetLanguageValue("room_20");
                        data.Content = string.Format("<color=#837575FF>{0}: <color=#D24311FF>{1}</color></color>", strKey, newRoom.rule.hp_limit);
                        AddMsg(data);
                    }
                }

                // The two skill notices use hard-coded text instead of language-table keys, and
                // their format string has no {0} placeholder, so only the value appears after the
                // fixed label.
                if (newRoom.rule.act_skill != null)
                {
                    if (newRoom.rule.act_skill != _lastRoom.rule.act_skill)
                    {
                        data = new ChatData();
                        string strValue;
                        if (newRoom.rule.act_skill == 1)
                            strValue = "可以使用";
                        else
                            strValue = "不可以使用";
                        strKey = Data.GetLanguageValue("room_19");
                        data.Content = string.Format("<color=#837575FF>【是否可以使用主动技能】<color=#D24311FF>{1}</color></color>", strKey, strValue);
                        AddMsg(data);
                    }
                }

                if (newRoom.rule.pass_skill != null)
                {
                    if (newRoom.rule.pass_skill != _lastRoom.rule.pass_skill)
                    {
                        data = new ChatData();
                        string strValue;
                        if (newRoom.rule.pass_skill == 1)
                            strValue = "可以使用";
                        else
                            strValue = "不可以使用";
                        strKey = Data.GetLanguageValue("room_19");
                        data.Content = string.Format("<color=#837575FF>【是否可以使用被动技能】<color=#D24311FF>{1}</color></color>", strKey, strValue);
                        AddMsg(data);
                    }
                }

                if (newRoom.rule.ack_num != null)
                {
                    if (newRoom.rule.ack_num != _lastRoom.rule.ack_num)
                    {
                        data = new ChatData();
                        strKey = Data.GetLanguageValue("room_21");
                        data.Content = string.Format("<color=#837575FF>{0}: <color=#D24311FF>{1}</color></color>", strKey, newRoom.rule.ack_num);
                        AddMsg(data);
                    }
                }
                if (newRoom.rule.heal_num != null)
                {
                    if (newRoom.rule.heal_num != _lastRoom.rule.heal_num)
                    {
                        data = new ChatData();
                        strKey = Data.GetLanguageValue("room_23");
                        data.Content = string.Format("<color=#837575FF>{0}: <color=#D24311FF>{1}</color></color>", strKey, newRoom.rule.heal_num);
                        AddMsg(data);
                    }
                }
                if (newRoom.rule.shield_num != null)
                {
                    if (newRoom.rule.shield_num != _lastRoom.rule.shield_num)
                    {
                        data = new ChatData();
                        strKey = Data.GetLanguageValue("room_22");
                        data.Content = string.Format("<color=#837575FF>{0}: <color=#D24311FF>{1}</color></color>", strKey, newRoom.rule.shield_num);
                        AddMsg(data);
                    }
                }
                if (newRoom.rule.shield_limit != null)
                {
                    if (newRoom.rule.shield_limit != _lastRoom.rule.shield_limit)
                    {
                        data = new ChatData();
                        strKey = Data.GetLanguageValue("room_30");
                        data.Content = string.Format("<color=#837575FF>{0}: <color=#D24311FF>{1}</color></color>", strKey, newRoom.rule.shield_limit);
                        AddMsg(data);
                    }
                }
                // As in AddAllRuleMsg, dice 0 shows room_33 and any other value is looked up in
                // Data.Fight_dices.
                if (newRoom.rule.dice != null)
                {
                    if (newRoom.rule.dice != _lastRoom.rule.dice)
                    {
                        data = new ChatData();
                        string strValue = Data.GetLanguageValue("room_33");
                        if (newRoom.rule.dice != 0)
                        {
                            config_fight_dice dice = Data.Fight_dices[newRoom.rule.dice.Value];

                            strValue = Data.GetLanguageValue(dice.name);
                        }
                        strKey = Data.GetLanguageValue("room_24");
                        data.Content = string.Format("<color=#837575FF>{0}: <color=#D24311FF>{1}</color></color>", strKey, strValue);
                        AddMsg(data);
                    }
                }
                if (newRoom.rule.theme != null)
                {
                    if (newRoom.rule.theme != _lastRoom.rule.theme)
                    {
                        data = new ChatData();
                        string strValue = Data.GetLanguageValue("room_34");
                        // A theme of 0 here uses room_34, whereas AddAllRuleMsg shows room_33 for
                        // the same case. A non-zero theme is looked up directly, without the
                        // fallback that AddAllRuleMsg applies.
                        if (newRoom.rule.theme != 0)
                        {
                            config_theme theme = Data.Themes[newRoom.rule.theme.Value];
                            strValue = Data.GetLanguageValue(theme.name);
                        }
                        strKey = Data.GetLanguageValue("room_25");
                        data.Content = string.Format("<color=#837575FF>{0}: <color=#D24311FF>{1}</color></color>", strKey, strValue);
                        AddMsg(data);
                    }
                }
                if (newRoom.rule.robot != null)
                {
                    if (newRoom.rule.robot != _lastRoom.rule.robot)
                    {
                        data = new ChatData();
                        string strValue;
                        if (newRoom.rule.robot == 1)
                            strValue = Data.GetLanguageValue("room_31");
                        else strValue = Data.GetLanguageValue("room_32");
                        strKey = Data.GetLanguageValue("room_26");
                        data.Content = string.Format("<color=#837575FF>{0}: <color=#D24311FF>{1}</color></color>", strKey, strValue);
                        AddMsg(data);
                    }
                }
                // The two clear flags follow the robot pattern: 1 shows room_31, and any other
                // value shows room_32.
                if (newRoom.rule.event_prop_back_clear != null)
                {
                    if (newRoom.rule.event_prop_back_clear != _lastRoom.rule.event_prop_back_clear)
                    {
                        data = new ChatData();
                        string strValue;
                        if (newRoom.rule.event_prop_back_clear == 1)
                            strValue = Data.GetLanguageValue("room_31");
                        else strValue = Data.GetLanguageValue("room_32");
                        strKey = Data.GetLanguageValue("room_42");
                        data.Content = string.Format("<color=#837575FF>{0}: <color=#D24311FF>{1}</color></color>", strKey, strValue);
                        AddMsg(data);
                    }
                }
                if (newRoom.rule.prop_back_clear != null)
                {
                    if (newRoom.rule.prop_back_clear != _lastRoom.rule.prop_back_clear)
                    {
                        data = new ChatData();
                        string strValue;
                        if (newRoom.rule.prop_back_clear == 1)
                            strValue = Data.GetLanguageValue("room_31");
                        else strValue = Data.GetLanguageValue("room_32");
                        strKey = Data.GetLanguageValue("room_43");
                        data.Content = string.Format("<color=#837575FF>{0}: <color=#D24311FF>{1}</color></color>", strKey, strValue);
                        AddMsg(data);
                    }
                }
                // The baseline is re-cloned from Room after every comparison, so each notice is
                // posted once per actual change rather than on every later update.
                _lastRoom = ProtoBuf.Serializer.DeepClone<pbRoom>(Room);
            }
        }
    }
}
