/*
 * Sends two item requests and turns their replies into MessageCenter notifications. C2S_UnlockItem
 * sends a message with no body under UnlockItem. C2S_ChangeItem serializes a pbFightGoodsChange
 * carrying the cell and goods id under ChangeItem. RegistNetMessage ties both ids to the S2C_
 * handlers by method name. The handlers ignore the reply object and only broadcast "UnlockItem" or
 * "ChangeItem" for listeners.
 */
using fastJSON;
using protobuf;
using System.IO;
using UnityEngine;
using ProtoBuf;

namespace ELMEREX
{
    public class DefaultItemModel : IModel
    {
        private short UnlockItem = 3007;
        private short ChangeItem = 3004;

        public DefaultItemModel()
        {
        }

        private Presenter m_presenter;

        public Presenter presenter
        {
            get { return m_presenter; }
            set { m_presenter = value; }
        }

        public string Name
        {
            get { return "defaultitem"; }
        }

        public void Clear()
        {
        }

        public void Init()
        {
        }

        public void RegistNetMessage()
        {
            NetMessageManager.registMessage(UnlockItem, "S2C_UnlockItem", this);
            NetMessageManager.registMessage(ChangeItem, "S2C_ChangeItem", this);
        }

        public void SendNetMsg(short msgid)
        {
        }
       
        public void PreViewData(string[] param)
        {

        }
        
        public void C2S_UnlockItem()
        {
            BinaryWriter bw = GameNetManager.BeginSend(UnlockItem);
            GameNetManager.EndSend();
        }

        public void S2C_UnlockItem(object o)
        {
            MessageCenter.SendMessage("UnlockItem");
        }

        public void C2S_ChangeItem( int cell, int good_id)
        {
            BinaryWriter bw = GameNetManager.BeginSend(ChangeItem);
                        
            pbFightGoodsChange pb = new pbFightGoodsChange();
            pb.cell = cell;
            pb.goods_id = good_id;
            // The protobuf body is written to the writer's stream between BeginSend and EndSend so
            // that it is sent as part of this message.
            Serializer.Serialize(bw.BaseStream, pb);


            GameNetManager.EndSend();
        }

        public void S2C_ChangeItem(object o)
        {
            MessageCenter.SendMessage("ChangeItem");
        }
    }
}
