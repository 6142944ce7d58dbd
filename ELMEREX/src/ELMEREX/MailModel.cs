/*
 * Keeps the client's mail list and exchanges mail requests and replies with the game server. Each
 * send method opens a packet with BeginSend. It may serialize a pbId32 body holding the mail id,
 * then closes the packet with EndSend. RegistNetMessage binds each reply id to a handler by method
 * name. OnEmailInitAck replaces the list and OnEmailModifyAck merges changes and deletions into
 * it, both leaving it sorted newest first; the reward and delete handlers refresh the "mail" view
 * taken from the presenter. The init reply has to arrive before a modify reply, because the merge
 * reads mails.
 */
using System.Collections.Generic;
using ProtoBuf;
using protobuf;
using TinyNet;
using System.IO;

namespace ELMEREX
{
    public class MailModel : IModel
    {
        private Presenter _presenter;
        /// <summary>
        /// Null until the init reply arrives; after that it is kept sorted by send_timestamp,
        /// newest first.
        /// </summary>
        public List<pbMail> mails;
        public MailModel()
        {
        }

        /// <summary>
        /// Each id is used for the outgoing request and also for the matching server reply
        /// registered in RegistNetMessage.
        /// </summary>
        public static short MSG_ID_EmailInitReq = 18001;
        public static short MSG_ID_EmailModifyReq = 18002;
        public static short MSG_ID_EmailReadReq = 18003;
        public static short MSG_ID_EmailRewardReq = 18004;
        public static short MSG_ID_EmailDeleteReq = 18005;
        public static short MSG_ID_EmailsRewardReq = 18006;
        public static short MSG_ID_EmailsDeleteReq = 18007;

        //////////////////////////////////////////////////////////////////////////
        public Presenter presenter { get { return _presenter; } set { _presenter = value; } }
        public string Name
        {
            get { return "mail"; }
        }

        public void Clear()
        {

        }

        public void Init()
        {
        }

        public void SendNetMsg(short msgid)
        {
        }

        public void SendEmailRead(int id)
        {
            BinaryWriter writer = GameNetManager.BeginSend(MSG_ID_EmailReadReq, ClientType.Game, PackageType.RC4);  // 发送请求到网关
            pbId32 req = new pbId32();
            req.id = id;
            Serializer.Serialize<pbId32>(writer.BaseStream, req);
            GameNetManager.EndSend(ClientType.Game);
        }

        public void SendEmailReward(int id)
        {
            BinaryWriter writer = GameNetManager.BeginSend(MSG_ID_EmailRewardReq, ClientType.Game, PackageType.RC4);  // 发送请求到网关
            pbId32 req = new pbId32();
            req.id = id;
            Serializer.Serialize<pbId32>(writer.BaseStream, req);
            GameNetManager.EndSend(ClientType.Game);

            // Tags the coin channel as Email after the claim request has been sent;
            // SendEmailsReward does the same for the bulk claim.
            ThinkingGameInterface.CoinChannel = Coin_Channel.Email;
        }

        public void SendEmailDelete(int id)
        {
            BinaryWriter writer = GameNetManager.BeginSend(MSG_ID_EmailDeleteReq, ClientType.Game, PackageType.RC4);  // 发送请求到网关
            pbId32 req = new pbId32();
            req.id = id;
            Serializer.Serialize<pbId32>(writer.BaseStream, req);
            GameNetManager.EndSend(ClientType.Game);
        }

        /// <summary>
        /// Claims all mails at once; the packet carries only the message id and no body.
        /// </summary>
        public void SendEmailsReward()
        {
            BinaryWriter writer = GameNetManager.BeginSend(MSG_ID_EmailsRewardReq, ClientType.Game, PackageType.RC4);  // 发送请求到网关
            GameNetManager.EndSend(ClientType.Game);

            ThinkingGameInterface.CoinChannel = Coin_Channel.Email;
        }

        public void SendEmailsDelete()
        {
            BinaryWriter writer = GameNetManager.BeginSend(MSG_ID_EmailsDeleteReq, ClientType.Game, PackageType.RC4);  // 发送请求到网关
            GameNetManager.EndSend(ClientType.Game);
        }

        //------------------------------网络消息接收---------------------------------

        public void RegistNetMessage()
        {
            // The strings name the private handlers below, so renaming a handler means changing
            // its string here as well.
            NetMessageManager.registMessage(MSG_ID_EmailInitReq, "OnEmailInitAck", this);
            NetMessageManager.registMessage(MSG_ID_EmailModifyReq, "OnEmailModifyAck", this);
            NetMessageManager.registMessage(MSG_ID_EmailReadReq, "OnEmailReadAck", this);
            NetMessageManager.registMessage(MSG_ID_EmailRewardReq, "OnEmailRewardAck", this);
            NetMessageManager.registMessage(MSG_ID_EmailDeleteReq, "OnEmailDeleteAck", this);
            NetMessageManager.registMessage(MSG_ID_EmailsRewardReq, "OnEmailsRewardAck", this);
            NetMessageManager.registMessage(MSG_ID_EmailsDeleteReq, "OnEmailsDeleteAck", this);
        }

        private void OnEmailInitAck(pbMailChange data)
        {
            // Takes the server's list as it comes, replacing any earlier list.
            mails = data.update_list;
            // Sorts in descending order: with l at 100 and r at 200 the comparer returns 100, so r
            // comes first.
            mails.Sort((l, r) => { return r.send_timestamp.Value - l.send_timestamp.Value; });
        }

        private void OnEmailModifyAck(pbMailChange data)
        {
            //修改
            if (data.update_list.Count > 0)
            {
                List<pbRewardItem> list = new List<pbRewardItem>();
                for (int i = 0; i < data.update_list.Count; i++)
                {
                    // Matches by id; a mail not found locally is treated as new and handled by the
                    // else branch.
                    pbMail mail = mails.Find(themail => themail.id == data.update_list[i].id);
                    if (mail != null)
                    {
                        int index = mails.FindIndex(themail => themail.id == mail.id);
                        // A field is copied only when the server marks it as specified, so unset
                        // fields keep their local value.
                        if (data.update_list[i].read_statusSpecified)
                        {
                            mails[index].read_status = data.update_list[i].read_status;
                        }
                        if (data.update_list[i].recv_statusSpecified)
                        {
                            var re1 = mails[index].recv_status;
                            // Items are gathered only when the stored recv_status was 1 and the
                            // new one is above 1, for example 1 to 2; they feed the single reward
                            // popup shown after the loop.
                            if (re1 == 1 && re1 != null)
                            {
                                var re2 = data.update_list[i].recv_status;
                                if (re2 != null && re2 > 1)
                                {
                                    list.AddRange(mails[index].item_list);
                                }
                            }
                            // Stored after the check above so that the comparison sees the old
                            // value.
                            mails[index].recv_status = data.update_list[i].recv_status;
                        }
                        MessageCenter.SendMessage("update_mail", new KeyValuesUpdate(null, mail));
                    }
                    else 
                    {
                        // New mails go to the front; the sort at the end of the method places them
                        // by timestamp anyway.
                        mails.Insert(0, data.update_list[i]);
                    }
                }
                // Shows one popup for all rewards collected across the batch, through the "notice"
                // presenter.
                if(list.Count > 0)
                    PresenterMgr.Instance.GetPresenter<NoticePresent>("notice").ShowGetRewardView(list);
                // Sent only when the update list was non-empty.
                MessageCenter.SendMessage("MailUpdate");
            }

            //删除
            for (int i = 0; i < data.delete_list.Count; i++)
            {
                pbMail mail = mails.Find(themail => themail.id == data.delete_list[i].id);
                if (mail != null)
                {
                    mails.Remove(mail);
                }
                MessageCenter.SendMessage("delete_mail", new KeyValuesUpdate(null, mail));
            }
            // Re-sorts after both the merge and the deletion so that inserted mails land in
            // timestamp order.
            mails.Sort((l, r) => { return r.send_timestamp.Value - l.send_timestamp.Value; });
        }

        private void OnEmailReadAck(object o)
        {

        }

        private void OnEmailRewardAck(object o)
        {
            //刷新显示
            MailView view = (MailView)_presenter.GetView("mail");
            // Assumes the presenter is set and that its "mail" view is a MailView; otherwise the
            // cast or the call throws.
            view.CurEmailReflesh();
        }

        private void OnEmailDeleteAck(object o)
        {
            //刷新show
            MailView view = (MailView)_presenter.GetView("mail");
            view.HideCurEmail();
        }
        private void OnEmailsRewardAck(object o)
        {
            //刷新
            MailView view = (MailView)_presenter.GetView("mail");
            view.ShowAllReward();
        }

        private void OnEmailsDeleteAck(object o)
        {

        }

        public void PreViewData(string[] param)
        {
        }
    }
}
