/*
 * Shows a private chat with the partner whose id is FriendPresent._chatingId, and sends messages
 * to them. Opening the view subscribes to the send, receive, user info and ban messages, clears
 * the input, asks for the partner's user info and redraws; closing unsubscribes. Messages are
 * looked up in FriendChatMessageData.AllLocalChat each time they are needed, both when the list is
 * refilled and in the per-cell callback, so the view keeps no copy of its own.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using protobuf;

namespace ELMEREX
{
    /// <summary>
    /// Private chat with FriendPresent._chatingId: the stored messages on a LoopScrollRect, an
    /// input field that sends C2S_ChatSend, and a ban switch for the partner.
    /// </summary>
    public class ChatView : BaseView
    {
        private FriendPresent _present;
        private LoopScrollRect loopSR;
        private InputField _input;
        private FilterHelper _filter;
        /// <summary>
        /// Set from the last BanUser message received while the view is open. It starts false and
        /// keeps its value across openings.
        /// </summary>
        private bool _banned;

        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            bool b = base.Init(name, pre, root);
            _present = pre as FriendPresent;
            InitOnce();
            return b;
        }

        void InitOnce()
        {
            ViewOpenEvent += OnViewOpen;
            ViewCloseEvent += OnViewClose;
            loopSR = root.GetGO("ContentScrollView").GetComponent<LoopScrollRect>();
            loopSR.dataSource.LoopObjCallBack = LoopScrollItemCallBack;
            // Starts empty; UpdateAllMessage sets the real count on each open.
            loopSR.totalCount = 0;
            _input = root.GetGO("ChatInput").GetComponent<InputField>();
            RigisterButtonObjectEvent(root.GetGO("BackBtn"), ClickBackBtn);
            RigisterButtonObjectEvent(root.GetGO("SendBtn"), ClickSendBtn);
            RigisterButtonObjectEvent(root.GetGO("BanBtn"), ClickBanBtn);
        }

        void OnViewOpen(BaseView v)
        {
            MessageCenter.AddMsgListener("ChatMessageSendSuccess", OnChatUpdate);
            MessageCenter.AddMsgListener("ChatMessageReceiveUpdate", OnChatUpdate);
            MessageCenter.AddMsgListener("ChatUserInfo", GetUserInfo);
            MessageCenter.AddMsgListener("BanUser", OnBanUser);
            _input.text = string.Empty;
            _present.GetChatingUserInfo();
            UpdateAllMessage();
        }

        void OnViewClose(BaseView v)
        {
            MessageCenter.RemoveMsgListener("ChatMessageSendSuccess", OnChatUpdate);
            MessageCenter.RemoveMsgListener("ChatMessageReceiveUpdate", OnChatUpdate);
            MessageCenter.RemoveMsgListener("ChatUserInfo", GetUserInfo);
            MessageCenter.RemoveMsgListener("BanUser", OnBanUser);
        }

        private void ClickBackBtn(GameObject go)
        {
            _present.FriendCheckChatBtnRedPoint();
            // _listToChat decides whether going back reopens the chat list; either way this view
            // closes.
            if (_present._listToChat)
            {
                _present.OpenView("chatlist");
            }
            Close();
        }

        private void ClickSendBtn(GameObject go)
        {
            // Nothing is sent when the input is empty or no partner is chosen (an id of 0 or
            // below).
            if (string.IsNullOrEmpty(_input.text) || _present._chatingId <= 0)
            {
                return;
            }
            // The filter is built on the first send and reused after that.
            if (_filter == null)
            {
                _filter = new FilterHelper();
            }
            // Detect runs first and ReplaceEmoji works on its result; the filtered text is sent,
            // not the raw input.
            string content = _filter.ReplaceEmoji(_filter.Detect(_input.text));
            _present.GetModel().C2S_ChatSend(_present._chatingId, content);
            // Cleared right after the request. The message list is redrawn only when
            // ChatMessageSendSuccess arrives.
            _input.text = string.Empty;
        }

        /// <summary>
        /// Type 1 bans the partner, type 0 lifts the ban.
        /// </summary>
        private void ClickBanBtn(GameObject go)
        {
            _present.BanUser(_banned ? 0 : 1, _present._chatingId);
        }

        private void OnBanUser(KeyValuesUpdate kvu)
        {
            // Any key other than "Ban" counts as not banned.
            _banned = kvu.Key == "Ban";
        }

        private void OnChatUpdate(KeyValuesUpdate kvu)
        {
            UpdateAllMessage();
        }

        private void GetUserInfo(KeyValuesUpdate kvu)
        {
            if (kvu.Values == null)
            {
                return;
            }
            List<pbChatUser> users = (kvu.Values as pbChatUserQuery).user_list;
            // Stops at the first user whose id equals the partner's; with no match, the name label
            // keeps its previous text.
            for (int i = 0; i < users.Count; i++)
            {
                if (users[i].user_id.GetValueOrDefault() == _present._chatingId)
                {
                    root.GetGO("Name").GetComponent<Text>().text = users[i].nickname;
                    break;
                }
            }
        }

        private AllMessage GetChat()
        {
            // allSortChatId and allChat are parallel lists, so the partner's position in the id
            // list indexes their conversation. Example: with ids [7, 42] and partner 42,
            // allChat[1] is used; an id that is not found gives null.
            int index = FriendChatMessageData.AllLocalChat.allSortChatId.IndexOf(_present._chatingId);
            return index < 0 ? null : FriendChatMessageData.AllLocalChat.allChat[index];
        }

        /// <summary>
        /// Marks the partner's messages read and draws them all, oldest first.
        /// </summary>
        private void UpdateAllMessage()
        {
            AllMessage chat = GetChat();
            if (chat == null)
            {
                loopSR.totalCount = 0;
                loopSR.ClearCells();
                return;
            }
            // This marks messages read before the count is taken, so each redraw on a send or
            // receive also marks new incoming messages read while the view is open.
            FriendChatMessageData.ReadChatData(chat);
            loopSR.totalCount = chat.allMessage.Count;
            // Refills from the first message, index 0.
            loopSR.RefillCells(0);
        }

        private void LoopScrollItemCallBack(Transform item, int index)
        {
            AllMessage chat = GetChat();
            // Guards against a cell requested after the stored list shrank or disappeared; such a
            // cell keeps its old content.
            if (chat == null || index >= chat.allMessage.Count)
            {
                return;
            }
            Message msg = chat.allMessage[index];
            ItemChildren ic = item.GetComponent<ItemChildren>();
            // Any sender other than the partner is drawn as the player's own message: objList[0]
            // and textList[0] for the player, objList[1] and textList[1] for the partner.
            bool mine = msg.sender_id != _present._chatingId;
            ic.objList[0].SetActive(mine);
            ic.objList[1].SetActive(!mine);
            ic.textList[mine ? 0 : 1].text = msg.content;
        }
    }
}
