/*
 * Handles chat while a fight is being watched. C2S_SendChat fills a pbObChat with the local user's
 * id and nickname and sends it on the fight connection. Chat arriving under the same id goes to
 * S2C_OnChat, which appends it to ChatDatas and notifies the view if one is attached. AutoSendMsg
 * feeds canned lines into the same receive path without using the network.
 */
using System.Collections.Generic;
using ProtoBuf;
using protobuf;
using TinyNet;
using UnityEngine;

namespace ELMEREX
{
    public class ObserverFightModel : IModel
    {
        const short Chat = 2130;
        /// <summary>
        /// Grows with every received message; nothing in this class removes entries.
        /// </summary>
        public List<pbObChat> ChatDatas = new List<pbObChat>();

        private Presenter m_presenter;

        /// <summary>
        /// Filled on the first send by looking it up through the "user" presenter, then reused.
        /// </summary>
        private UserModel _um;

        /// <summary>
        /// Assigned from outside; while it is null, incoming chat is stored but no view is
        /// notified.
        /// </summary>
        public ObserverFightView View;

        bool _test = false;

        public ObserverFightModel()
        {
        }

        //////////////////////////////////////////////////////////////////////////
        public Presenter presenter { get { return m_presenter; } set { m_presenter = value; } }

        public string Name
        {
            get { return "observerfight"; }
        }

        public void Clear()
        {
        }

        public void Init()
        {
        }

        public void RegistNetMessage()
        {
            NetMessageManager.registMessage(Chat, "S2C_OnChat", this);
        }

        void AutoSendMsg(object o)
        {
            string[] arr = { "更新试下我重新提交一版              ", "啊哦，，那我一会再跟新看看          ", "就是陶罐会消失，只是没有播触发特效？", "恩                                  ", "穿过去后，消失                      ", "还是还在                            ", "电脑性能测试工具                    ", "豁，不能随心所欲的抽奖了            ", "到处都在咳，仿佛置身于危险之中      " };
            pbObChat obchat = new pbObChat();
            obchat.nickname = "测试玩家";
            obchat.user_id = 4617;
            // Picks a line by frame count modulo the array length; for example, frame 20 with 9
            // lines gives index 2.
            obchat.msg = arr[Time.frameCount % arr.Length];
            S2C_OnChat(obchat);
        }

        public void C2S_SendChat(string msg)
        {
            if (_um == null)
            {
                UserPresent userpresent = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
                _um = userpresent.GetModel();
            }
            pbObChat obchat = new pbObChat();
            obchat.msg = msg;
            obchat.user_id = _um.userInfo.id;
            obchat.nickname = _um.userInfo.nickname;

            // Uses ClientType.Fight rather than Game, unlike the other models' requests in these
            // files.
            var writer = GameNetManager.BeginSend(Chat, ClientType.Fight, PackageType.RC4);
            Serializer.Serialize<pbObChat>(writer.BaseStream, obchat);
            GameNetManager.EndSend(ClientType.Fight, false);
        }

        void S2C_OnChat(pbObChat msg)
        {
            ChatDatas.Add(msg);
            if (View != null)
            {
                View.OnNewChatMsg();
            }
        }

        public void SendNetMsg(short msgid)
        {
        }

        public void PreViewData(string[] param)
        {
        }
    }
}
