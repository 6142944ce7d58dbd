/*
 * Fetches and claims PvE first awards. C2S_PveFirstAwardInfo sends an empty request; the reply is
 * stored in allAwardLevel and broadcast as "PveRewardLevelList". C2S_PveFirstGetAward sends the
 * chosen id in a pbId32, and its reply is received but not acted on.
 */
using ProtoBuf;
using protobuf;
using TinyNet;

namespace ELMEREX
{
    public class PracticeModel : IModel
    {
        private Presenter m_presenter;
        /// <summary>
        /// Null until the first award-info reply arrives; each later reply replaces it wholesale.
        /// </summary>
        public pbId32R allAwardLevel;

        public PracticeModel()
        {
        }

        /// <summary>
        /// Each id is used for the request and for the reply handler registered below.
        /// </summary>
        private short PveFirstAwardInfo = 2220;
        private short PveFirstGetAward = 2221;

        //////////////////////////////////////////////////////////////////////////
        public Presenter presenter { get { return m_presenter; } set { m_presenter = value; } }

        public string Name
        {
            get { return "practice"; }
        }

        public void Clear()
        {
        }

        public void Init()
        {
        }

        public void RegistNetMessage()
        {
            NetMessageManager.registMessage(PveFirstAwardInfo, "S2C_PveFirstAwardInfo", this);
            NetMessageManager.registMessage(PveFirstGetAward, "S2C_PveFirstGetAward", this);
        }

        public void SendNetMsg(short msgid)
        {
        }

        public void PreViewData(string[] param)
        {
        }

        public void C2S_PveFirstAwardInfo()
        {
            var writer = GameNetManager.BeginSend(PveFirstAwardInfo, ClientType.Game, PackageType.RC4);
            GameNetManager.EndSend(ClientType.Game);
        }

        public void S2C_PveFirstAwardInfo(pbId32R ids)
        {
            allAwardLevel = ids;
            MessageCenter.SendMessage("PveRewardLevelList", new KeyValuesUpdate(string.Empty, ids));
        }

        public void C2S_PveFirstGetAward(int _id)
        {
            var writer = GameNetManager.BeginSend(PveFirstGetAward, ClientType.Game, PackageType.RC4);  // 发送请求到网关

            pbId32 pm = new pbId32();
            pm.id = _id;
            // The id is sent wrapped in a pbId32, matching the other claim requests.
            Serializer.Serialize<pbId32>(writer.BaseStream, pm);
            GameNetManager.EndSend(ClientType.Game);
        }

        public void S2C_PveFirstGetAward(pbId32R ids)
        {
        }
    }
}
