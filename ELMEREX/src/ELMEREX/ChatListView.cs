/*
 * Lists the player's local chat conversations in a recycled scroll list, with the last stored
 * conversation on top. Opening the view asks FriendPresent for the server's user info and listens
 * for the ChatUserInfo message. The reply is drawn only when it has one user per local
 * conversation, because each row pairs allChatUserInfo and the local allChat list by the same
 * index. Closing drops the reply and the listener. Each button returns to the friend list, clears
 * local history, or opens settings or a single chat, and all but the clear button close this list.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using protobuf;

namespace ELMEREX
{
    public class ChatListView : BaseView
    {
        private FriendPresent _present;
        private LoopScrollRect loopSR;
        private List<pbChatUser> allChatUserInfo;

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
            // The scroll list starts empty, and cells are filled only in UpdateAllChat once user
            // info has arrived.
            loopSR = root.GetGO("ContentScrollView").GetComponent<LoopScrollRect>();
            loopSR.dataSource.LoopObjCallBack = LoopScrollItemCallBack;
            loopSR.totalCount = 0;
            Extension.Format(root.GetGO("ChatMaxTip").GetComponent<Text>(), "friend_33", Data.Constant.chat_max);
            RigisterButtonObjectEvent(root.GetGO("BackBtn"), ClickBackBtn);
            RigisterButtonObjectEvent(root.GetGO("ClearBtn"), ClickClearBtn);
            RigisterButtonObjectEvent(root.GetGO("SetBtn"), ClickSettingBtn);
        }

        void OnViewOpen(BaseView v)
        {
            Init();
            MessageCenter.AddMsgListener("ChatUserInfo", GetUserInfo);
        }

        void OnViewClose(BaseView v)
        {
            // allChatUserInfo is the same List object as the reply's user_list, so Clear also
            // empties the list held by the reply.
            if (allChatUserInfo != null)
            {
                allChatUserInfo.Clear();
            }
            allChatUserInfo = null;
            MessageCenter.RemoveMsgListener("ChatUserInfo", GetUserInfo);
        }

        void Init()
        {
            // Only sends the request. The result arrives through the ChatUserInfo listener that
            // OnViewOpen adds right after this call.
            _present.GetAllChatUserInfo();

        }
        private void ClickBackBtn(GameObject go)
        {
            _present.FriendCheckChatBtnRedPoint();
            // _listToChat is cleared here, while the settings and open-chat handlers set it to
            // true before they close this list.
            _present._listToChat = false;
            _present.RefreshFriendList();
            Close();
        }

        private void ClickClearBtn(GameObject go)
        {
            // Both local collections are emptied and the empty state is written with SaveFile. The
            // cells are then removed and the empty-list tip is shown.
            FriendChatMessageData.AllLocalChat.allChat.Clear();
            FriendChatMessageData.AllLocalChat.allSortChatId.Clear();
            FriendChatMessageData.SaveFile();
            loopSR.ClearCells();
            root.GetGO("Tip").SetActive(true);
        }

        private void ClickSettingBtn(GameObject go)
        {
            _present.OpenView("chatsetting");
            _present._listToChat = true;
            Close();
        }

        private void ClickOpenChat(GameObject go)
        {
            int userid = 0;
            // The row name holds the user id written in UpdateMessage. It becomes the presenter's
            // chatting id before the chat view opens.
            if(int.TryParse(go.name, out userid))
            {
                _present._chatingId = userid;
                _present.OpenView("chat");
                _present._listToChat = true;
                Close();
            }
        }

        private void GetUserInfo(KeyValuesUpdate kvu)
        {
            if (kvu.Values == null)
            {
                return;
            }
            allChatUserInfo = (kvu.Values as pbChatUserQuery).user_list;
            // The count check protects the index pairing in UpdateMessage. With 3 local chats, a
            // reply of 2 users is stored but not drawn.
            if (allChatUserInfo != null && allChatUserInfo.Count == FriendChatMessageData.AllLocalChat.allChat.Count)
            {
                UpdateAllChat();
            }
        }

        //更新聊天界面
        private void UpdateAllChat()
        {
            if (loopSR == null)
            {
                return;
            }
            loopSR.totalCount = FriendChatMessageData.AllLocalChat.allChat.Count;
            // With no conversations the tip is shown and the cells are cleared. Otherwise the
            // cells are refilled from the first index.
            if (loopSR.totalCount == 0)
            {
                root.GetGO("Tip").SetActive(true);
                loopSR.ClearCells();
            }
            else
            {
                root.GetGO("Tip").SetActive(false);
                loopSR.dataSource.LoopObjCallBack = LoopScrollItemCallBack;
                //从开始处更新
                loopSR.RefillCells(0);
            }
        }

        //loop滚动列表的回调函数, 在RefillCells()时发生
        private void LoopScrollItemCallBack(Transform item, int index)
        {
            // The index is reversed so the last stored conversation fills the top cell. With 5
            // chats, cell 0 shows chat 4 and cell 4 shows chat 0.
            UpdateMessage(item.GetComponent< ItemChildren>(), FriendChatMessageData.AllLocalChat.allChat.Count - index - 1);
            // Registered each time a cell is filled, because recycled cells are reused for
            // different users.
            RigisterButtonObjectEvent(item.gameObject, ClickOpenChat);
        }

        //更新聊天消息
        private void UpdateMessage(ItemChildren item, int index)
        {
            // Rows beyond the received user list are left as they were.
            if (allChatUserInfo == null || allChatUserInfo.Count <= index)
            {
                return;
            }

            //更新用户数据
            pbChatUser user = allChatUserInfo[index];
            // The row name carries the user id that ClickOpenChat parses.
            item.transform.name = user.user_id.GetValueOrDefault() + "";
            item.imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/common", Data.GetCurrentLv(user.season_score.GetValueOrDefault()).ico);
            // Relations 1, 2 and 3 each choose a badge sprite and label. Any other non-negative
            // value hides the badge.
            if (user.relation.GetValueOrDefault() >= 0)
            {
                item.imgList[1].gameObject.SetActive(true);
                if (user.relation.Value == 1)
                {
                    item.imgList[1].sprite = ResourceManager.Instance.LoadSprite("ui/common", "alt1_common_gz_zibg_003");
                    Extension.SetText(item.textList[0], "friend_2");
                }
                else if (user.relation.Value == 2)
                {
                    item.imgList[1].sprite = ResourceManager.Instance.LoadSprite("ui/common", "alt1_common_gz_zibg_003");
                    Extension.SetText(item.textList[0], "friend_15");
                }
                else if (user.relation.Value == 3)
                {
                    item.imgList[1].sprite = ResourceManager.Instance.LoadSprite("ui/common", "alt1_common_gz_zibg_002");
                    Extension.SetText(item.textList[0], "friend_5");
                }

                else
                {
                    item.imgList[1].gameObject.SetActive(false);
                }
            }

            item.textList[2].text = user.nickname;
            item.textList[3].text = user.lv.GetValueOrDefault() + "";
            // Online state 0 hides the status object. State 1 shows it with text picked by battle
            // state: state 2 picks a label by battle type 1 to 4, state 3 shows friend_34, and any
            // other state shows common_20.
            if (user.online_state.GetValueOrDefault() == 0)
            {
                item.objList[0].SetActive(false);
            }
            else if (user.online_state.GetValueOrDefault() == 1)
            {
                item.objList[0].SetActive(true);
                if (user.battle_state.GetValueOrDefault() == 2)
                {
                    if (user.battle_type.GetValueOrDefault() == 1)
                    {
                        Extension.SetText(item.textList[1], "friend_6");
                    }
                    else if (user.battle_type.GetValueOrDefault() == 2)
                    {
                        Extension.SetText(item.textList[1], "friend_7");
                    }
                    else if (user.battle_type.GetValueOrDefault() == 3)
                    {
                        Extension.SetText(item.textList[1], "friend_8");
                    }
                    else if (user.battle_type.GetValueOrDefault() == 4)
                    {
                        Extension.SetText(item.textList[1], "friend_9");
                    }
                }
                else if (user.battle_state.GetValueOrDefault() == 3)
                {
                    Extension.SetText(item.textList[1], "friend_34");
                }
                else
                {
                    Extension.SetText(item.textList[1], "common_20");
                }
            }

            //更新未读消息个数
            AllMessage allMessage = FriendChatMessageData.AllLocalChat.allChat[index];
            // The unread badge appears only when the last message is unread. It counts backward
            // from the end until the first read message, so read, read, unread, unread gives 2.
            if (allMessage.allMessage.Count > 0 && !(allMessage.allMessage[(allMessage.allMessage.Count - 1)]._read))
            {
                item.objList[1].SetActive(true);
                int count = 0;
                for (int i = allMessage.allMessage.Count - 1; i >= 0; i--)
                {
                    if (allMessage.allMessage[i]._read)
                    {
                        break;
                    }
                    else
                    {
                        ++count;
                    }
                }
                item.textList[5].text = count + "";
            }
            else
            {
                item.objList[1].SetActive(false);
            }
            if (allMessage.allMessage.Count > 0)
            {
                item.textList[4].text = allMessage.allMessage[allMessage.allMessage.Count - 1].content;
                // objList[2] is shown when the last message's text is wider than its box.
                if (item.textList[4].preferredWidth > item.textList[4].rectTransform.sizeDelta.x)
                {
                    item.objList[2].SetActive(true);
                }
                else
                {
                    item.objList[2].SetActive(false);
                }
            }


        }

    }
}
