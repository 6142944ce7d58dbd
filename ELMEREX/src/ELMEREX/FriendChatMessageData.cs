/*
 * Keeps a per-user friend chat history in memory and on disk as JSON. The store is loaded lazily
 * from a file named by the current user id, and every save first trims it to the configured
 * conversation and message limits. Messages from the server are merged by sender and flagged read
 * or unread. SaveOtherChatData then moves each touched conversation so the list stays ordered by
 * last-message timestamp, oldest first. Reading a conversation sets its flags and writes the store
 * back, and the unread check looks only at each conversation's newest message.
 */
using System.IO;
using System;
using protobuf;
using System.Collections.Generic;
using UnityEngine;

namespace ELMEREX
{

    /// <summary>
    /// 好友聊天消息本地管理器
    /// </summary>
    public class FriendChatMessageData
    {
        /// <summary>
        /// Cached store, null until LoadChatData runs; most methods here read this field directly
        /// rather than through AllLocalChat, so they need it loaded first.
        /// </summary>
        static private AllChat allLocalChat;
        /// <summary>
        /// 所有本地聊天数据
        /// </summary>
        static public AllChat AllLocalChat
        {
            get
            {
                // Loads on first access; if LoadChatData finds no user id the field stays null and
                // null is returned.
                if (allLocalChat == null)
                {
                    LoadChatData();
                }
                return allLocalChat;
            }
        }

        /// <summary>
        /// 加入新的聊天对象
        /// </summary>
        /// <param name="chat"></param>
        static private void SortChat(AllMessage chat)
        {
            if (chat != null)
            {
                List<Message> chatData = null;
                bool inserted = false;
                // Conversations are kept in ascending order of their last message's timestamp.
                // Scanning from the end, the chat goes right after the first conversation whose
                // last message is strictly older: with last timestamps [100, 200, 300] and a chat
                // ending at 250, the loop stops at i = 1 and inserts at index 2.
                for (int i = allLocalChat.allChat.Count - 1; i >= 0; i--)
                {
                    chatData = allLocalChat.allChat[i].allMessage;
                    if (chat.allMessage.Count > 0 && chatData.Count > 0 && chat.allMessage[chat.allMessage.Count - 1].timestamp > chatData[chatData.Count - 1].timestamp)
                    {
                        // Both lists are inserted at the same index so allSortChatId stays
                        // parallel to allChat.
                        allLocalChat.allChat.Insert(i + 1, chat);
                        allLocalChat.allSortChatId.Insert(i + 1, chat.id);
                        inserted = true;
                        break;
                    }
                }
                // Reached when no older conversation exists, on equal timestamps, or when either
                // side has no messages; the chat then goes to the front, the first position
                // ClearExtraMessageAndChat removes.
                if (!inserted)
                {
                    allLocalChat.allChat.Insert(0, chat);
                    allLocalChat.allSortChatId.Insert(0, chat.id);
                }
            }
        }

        /// <summary>
        /// 调整聊天对象的时间排序
        /// </summary>
        /// <param name="index"></param>
        static private void SortChat(int index)
        {
            // Removes the conversation and reinserts it by its current last timestamp; with a
            // single conversation or an out-of-range index nothing moves.
            if (allLocalChat.allChat.Count > 1 && index >= 0 && index < allLocalChat.allChat.Count)
            {
                AllMessage chat = allLocalChat.allChat[index];
                allLocalChat.allChat.RemoveAt(index);
                allLocalChat.allSortChatId.RemoveAt(index);
                SortChat(chat);
            }
        }

        /// <summary>
        /// 保存聊天状态
        /// </summary>
        /// <param name="notReadList"></param>
        /// <param name="readList"></param>
        static public void SaveOtherChatData(pbChatList notReadList = null, pbChatList readList = null)
        {
            // Read messages are merged before unread ones, and each sender's messages are appended
            // in arrival order without re-sorting inside the conversation. Called with no lists,
            // this only writes the current store to disk.
            if (readList != null)
            {
                AllMessage allMessage = null;
                int chatId = 0;
                int indexId = 0;
                Message message = null;
                for (int i = 0; i < readList.list.Count; i++)
                {
                    // A missing sender id becomes 0, which then acts as a conversation key like
                    // any other.
                    chatId = readList.list[i].sender_id.GetValueOrDefault();
                    if (allLocalChat.allSortChatId.Contains(chatId))
                    {
                        indexId = allLocalChat.allSortChatId.IndexOf(chatId);
                        allMessage = allLocalChat.allChat[indexId];
                        for (int k = 0; k < readList.list[i].msg.Count; k++)
                        {
                            message = new Message();
                            message.sender_id = chatId;
                            message.content = readList.list[i].msg[k].content;
                            message.timestamp = readList.list[i].msg[k].timestamp.GetValueOrDefault();
                            message._read = true;
                            allLocalChat.allChat[indexId].allMessage.Add(message);
                        }
                    }
                    else
                    {
                        allMessage = new AllMessage();
                        allMessage.id = chatId;
                        for (int k = 0; k < readList.list[i].msg.Count; k++)
                        {
                            message = new Message();
                            message.sender_id = chatId;
                            message.content = readList.list[i].msg[k].content;
                            message.timestamp = readList.list[i].msg[k].timestamp.GetValueOrDefault();
                            message._read = true;
                            allMessage.allMessage.Add(message);
                        }
                        allLocalChat.allChat.Add(allMessage);
                        allLocalChat.allSortChatId.Add(chatId);
                        // A new conversation starts at the end and is moved into place by the
                        // SortChat call below.
                        indexId = allLocalChat.allSortChatId.Count - 1;
                    }

                    // Repositioning after every sender keeps the order current, and IndexOf is
                    // looked up again for each entry because indexes shift.
                    SortChat(indexId);
                }
            }
            if (notReadList != null)
            {
                AllMessage allMessage = null;
                Message message = null;
                int chatId = 0;
                int indexId = 0;
                for (int i = 0; i < notReadList.list.Count; i++)
                {
                    chatId = notReadList.list[i].sender_id.GetValueOrDefault();
                    if (allLocalChat.allSortChatId.Contains(chatId))
                    {
                        indexId = allLocalChat.allSortChatId.IndexOf(chatId);
                        allMessage = allLocalChat.allChat[indexId];
                        for (int k = 0; k < notReadList.list[i].msg.Count; k++)
                        {
                            message = new Message();
                            message.sender_id = chatId;
                            message.content = notReadList.list[i].msg[k].content;
                            message.timestamp = notReadList.list[i].msg[k].timestamp.GetValueOrDefault();
                            // These unread flags are what CheckHaveUnreadMessage later inspects.
                            message._read = false;
                            allLocalChat.allChat[indexId].allMessage.Add(message);
                        }
                    }
                    else
                    {
                        allMessage = new AllMessage();
                        for (int k = 0; k < notReadList.list[i].msg.Count; k++)
                        {
                            message = new Message();
                            message.sender_id = chatId;
                            message.content = notReadList.list[i].msg[k].content;
                            message.timestamp = notReadList.list[i].msg[k].timestamp.GetValueOrDefault();
                            message._read = false;
                            allMessage.allMessage.Add(message);
                        }
                        allMessage.id = chatId;
                        allLocalChat.allChat.Add(allMessage);
                        allLocalChat.allSortChatId.Add(chatId);
                        indexId = allLocalChat.allSortChatId.Count - 1;
                    }

                    SortChat(indexId);
                }
            }
            SaveFile();
        }

        /// <summary>
        /// Stores messages the local user sent to chatId. Every entry in readList goes into that
        /// one conversation, with sender_id set to the current user and every message marked read.
        /// </summary>
        static public void SaveMyChatData(pbChatList readList, int chatId)
        {
            if (readList == null)
            {
                return;
            }
            AllMessage allMessage = null;
            int indexId = 0;
            Message message = null;
            int userId = PresenterMgr.Instance.GetPresenter<UserPresent>("user").GetUserId();
            for (int i = 0; i < readList.list.Count; i++)
            {
                if (allLocalChat.allSortChatId.Contains(chatId))
                {
                    indexId = allLocalChat.allSortChatId.IndexOf(chatId);
                    allMessage = allLocalChat.allChat[indexId];
                    for (int k = 0; k < readList.list[i].msg.Count; k++)
                    {
                        message = new Message();
                        message.sender_id = userId;
                        message.content = readList.list[i].msg[k].content;
                        message.timestamp = readList.list[i].msg[k].timestamp.GetValueOrDefault();
                        message._read = true;
                        allLocalChat.allChat[indexId].allMessage.Add(message);
                    }
                }
                else
                {
                    allMessage = new AllMessage();
                    allMessage.id = chatId;
                    for (int k = 0; k < readList.list[i].msg.Count; k++)
                    {
                        message = new Message();
                        message.sender_id = userId;
                        message.content = readList.list[i].msg[k].content;
                        message.timestamp = readList.list[i].msg[k].timestamp.GetValueOrDefault();
                        message._read = true;
                        allMessage.allMessage.Add(message);
                    }
                    allLocalChat.allChat.Add(allMessage);
                    allLocalChat.allSortChatId.Add(chatId);
                    indexId = allLocalChat.allSortChatId.Count - 1;
                }
            }
            SaveFile();
        }
        
        static public bool CheckHaveUnreadMessage()
        {

            // Only the last message of each conversation is checked, so a conversation counts as
            // unread exactly when its newest stored message is unread.
            for (int i = 0; i < FriendChatMessageData.AllLocalChat.allChat.Count; i++)
            {
                if (FriendChatMessageData.AllLocalChat.allChat[i].allMessage.Count > 0 && !FriendChatMessageData.AllLocalChat.allChat[i].allMessage[FriendChatMessageData.AllLocalChat.allChat[i].allMessage.Count - 1]._read)
                {
                    return true;
                }
            }
            return false;
        }

        #region 限制保存上限
        static public void ClearExtraMessageAndChat()
        {
            // Given the ascending order, index 0 is the least recently active conversation. With
            // 52 conversations and chat_max of 50, the first two are dropped.
            while (AllLocalChat.allSortChatId.Count > Data.Constant.chat_max)
            {
                allLocalChat.allChat.RemoveAt(0);
                allLocalChat.allSortChatId.RemoveAt(0);
            }
            List<Message> chatData = null;
            for (int i = 0; i < AllLocalChat.allSortChatId.Count; i++)
            {
                chatData = allLocalChat.allChat[i].allMessage;
                // Keeps the newest message_max messages: with 120 messages and a limit of 100,
                // RemoveRange(0, 20) drops the first 20.
                if (chatData.Count > Data.Constant.message_max)
                {
                    chatData.RemoveRange(0, chatData.Count - Data.Constant.message_max);
                }
            }
        }
        #endregion
        /// <summary>
        /// Guards file access so SaveFile and the read in LoadChatData do not overlap.
        /// </summary>
        static private object locker = new object();
        /// <summary>
        /// 保存文件
        /// </summary>
        static public void SaveFile()
        {
            lock (locker)
            {
                // Trimming runs before every write, so the file never holds more than chat_max
                // conversations or message_max messages in any one of them.
                ClearExtraMessageAndChat();

                int userid = PresenterMgr.Instance.GetPresenter<UserPresent>("user").GetUserId();
                // Each user id gets its own file under ChatDataPath, so switching users loads a
                // separate history.
                string path = PathUtil.ChatDataPath + userid;
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                // The whole store is rewritten as JSON after the old file is deleted.
                File.WriteAllText(path, JsonUtility.ToJson(allLocalChat));
            }
        }

        /// <summary>
        /// 读取聊天数据（menu王者之战界面）
        /// </summary>
        /// <param name="id"></param>
        static public void ReadChatData(int id)
        {
            // Marks every message in the conversation for id as read, then persists through
            // SaveOtherChatData with no lists, which only saves.
            int ind = allLocalChat.allSortChatId.IndexOf(id);
            for (int i = 0; i < allLocalChat.allChat[ind].allMessage.Count; i++)
            {
                allLocalChat.allChat[ind].allMessage[i]._read = true;
            }
            SaveOtherChatData();
        }
        /// <summary>
        /// Same as the id overload but for a conversation object already in hand; the flags reach
        /// the file only if msg is one of the store's entries.
        /// </summary>
        static public void ReadChatData(AllMessage msg)
        {
            for (int i = 0; i < msg.allMessage.Count; i++)
            {
                msg.allMessage[i]._read = true;
            }
            SaveOtherChatData();
        }
        /// <summary>
        /// 读取聊天缓存数据
        /// </summary>
        static public void LoadChatData()
        {
            int userid = PresenterMgr.Instance.GetPresenter<UserPresent>("user").GetUserId();
            // Without a positive user id nothing is loaded and the cache keeps its previous value.
            if (userid > 0)
            {
                string path = PathUtil.ChatDataPath + userid;
                if (File.Exists(path))
                {
                    lock (locker)
                    {
                        try
                        {
                            // A file that fails to parse is replaced in memory by an empty store,
                            // so the next SaveFile overwrites it.
                            allLocalChat = JsonUtility.FromJson<AllChat>(File.ReadAllText(path));
                        }
                        catch (Exception)
                        {
                            allLocalChat = null;
                        }
                        if (allLocalChat == null)
                        {
                            allLocalChat = new AllChat();
                        }
                    }
                }
                else
                {
                    allLocalChat = new AllChat();
                }
            }
            else
            {
                Logger.LogError("没有UserID！");
            }
        }
    }

    /// <summary>
    /// Serialized with JsonUtility; allChat and allSortChatId are parallel lists where index i of
    /// each refers to the same conversation.
    /// </summary>
    [Serializable]
    public class AllChat
    {
        [SerializeField]
        public List<AllMessage> allChat = new List<AllMessage>();
        [SerializeField]
        public List<int> allSortChatId = new List<int>();
    }

    [Serializable]
    public class AllMessage
    {
        /// <summary>
        /// Conversation key, the same value stored at the matching index of allSortChatId.
        /// </summary>
        [SerializeField]
        public int id;
        [SerializeField]
        public List<Message> allMessage = new List<Message>();
    }
    [Serializable]
    public class Message
    {
        [SerializeField]
        public int sender_id;
        [SerializeField]
        public string content;
        /// <summary>
        /// Compared by SortChat to order conversations by their last message.
        /// </summary>
        [SerializeField]
        public int timestamp;
        /// <summary>
        /// False for messages that came in through notReadList until ReadChatData marks them.
        /// </summary>
        [SerializeField]
        public bool _read;
    }
}
