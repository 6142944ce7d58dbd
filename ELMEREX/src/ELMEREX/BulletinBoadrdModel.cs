/*
 * Fetches and shows the fight bulletin board list. C2S_GetBulletinBoardList sends a request with
 * no body under the FightBoard id. RegistNetMessage ties the same id to S2C_OnBulletBoardinList by
 * the handler's method name. That handler stores the received pbFightBoardList in BoardData, then
 * opens the "bulletinboard" view or refreshes it if the presenter already has a view open.
 */
using System.IO;
using fastJSON;
using ProtoBuf;
using protobuf;
using UnityEngine;

namespace ELMEREX
{
    public class BulletinBoadrdModel : IModel
    {
        /// <summary>
        /// One id serves both the outgoing request and the registration of the reply handler.
        /// </summary>
        const short FightBoard = 2210;
       
        public BulletinBoadrdModel()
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
            get { return "bulletinboard"; }
        }

        public void Clear()
        {
        }

        public void Init()
        {
        }

        public void RegistNetMessage()
        {
            NetMessageManager.registMessage(FightBoard, "S2C_OnBulletBoardinList", this);
        }

        public void SendNetMsg(short msgid)
        {
        }
       
        public void PreViewData(string[] param)
        {

        }
                
        public void C2S_GetBulletinBoardList()
        {
            // Nothing is serialized between BeginSend and EndSend, so the request has no body.
            BinaryWriter bw = GameNetManager.BeginSend(FightBoard);            
            GameNetManager.EndSend();
        }

        public pbFightBoardList BoardData;

        private void S2C_OnBulletBoardinList(pbFightBoardList list)
        {
            BoardData = list;

            // HasOpenView chooses between first display and refresh. The refresh runs only if the
            // open view is a BulletinBoadrdView; otherwise the new list just sits in BoardData.
            if (!presenter.HasOpenView())
                presenter.OpenView("bulletinboard");
            else
            {
                var view = presenter.GetView("bulletinboard") as BulletinBoadrdView;
                if (view != null) view.Refresh();
            }
        }
    }
}
