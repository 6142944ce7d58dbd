/*
 * Requests and receives the fight play count. C2S_FightPlayCount sends an empty request under one
 * message id. The reply with the same id reaches S2C_FightPlayCount, which broadcasts the
 * pbFightPlayCountList as "FightPlayerCount".
 */
using ProtoBuf;
using protobuf;
using TinyNet;

namespace ELMEREX
{
    public class MainModel : IModel
    {
        private Presenter m_presenter;

        /// <summary>
        /// Used both as the request id and as the reply id registered in RegistNetMessage.
        /// </summary>
        short FightPlayCount = 2523;

        public MainModel()
        {
        }

        //////////////////////////////////////////////////////////////////////////
        public Presenter presenter { get { return m_presenter; } set { m_presenter = value; } }

        public string Name
        {
            get { return "main"; }
        }

        public void Clear()
        {
        }

        public void Init()
        {
        }

        public void RegistNetMessage()
        {
            NetMessageManager.registMessage(FightPlayCount, "S2C_FightPlayCount", this);
        }

        public void SendNetMsg(short msgid)
        {
        }

        public void PreViewData(string[] param)
        {
        }

        public void C2S_FightPlayCount()
        {
            var writer = GameNetManager.BeginSend(FightPlayCount, ClientType.Game, PackageType.RC4);
            // No body is serialized; the message id alone forms the request.
            GameNetManager.EndSend(ClientType.Game);
        }

        public void S2C_FightPlayCount(pbFightPlayCountList list)
        {
            MessageCenter.SendMessage("FightPlayerCount", new KeyValuesUpdate(string.Empty, list));
        }
    }
}
