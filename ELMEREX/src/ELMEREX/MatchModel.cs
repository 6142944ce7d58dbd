/*
 * Sends matchmaking requests to the game server and turns the replies into "MatchStatChange"
 * messages. Start, cancel and success share that event name and are told apart by the key "Start",
 * "Cancel" or "Success" in the KeyValuesUpdate. Each request and its reply use the same short id,
 * registered by handler name in RegistNetMessage.
 */
using System.Collections.Generic;
using ProtoBuf;
using protobuf;
using TinyNet;

namespace ELMEREX
{
    public class MatchModel : IModel
    {

        /// <summary>   A pb user. </summary>
        public List<pbRoomRole> allUser;
        /// <summary>   Identifier for the room. </summary>
        public ulong roomId;
        private Presenter m_presenter;

        public MatchModel()
        {

        }

        /// <summary>
        /// Each constant is both the outgoing request id and the reply id bound in
        /// RegistNetMessage.
        /// </summary>
        private const short StartMatch = 2501;
        private const short CancelMatch = 2502;
        private const short MatchSuccess = 2503;
        private const short Practice = 2530;

        //////////////////////////////////////////////////////////////////////////
        public Presenter presenter { get { return m_presenter; } set { m_presenter = value; } }

        public string Name
        {
            get { return "match"; }
        }

        public void Clear()
        {
        }

        public void Init()
        {
        }

        public void RegistNetMessage()
        {
            NetMessageManager.registMessage(StartMatch, "S2C_StartMatch", this);
            NetMessageManager.registMessage(CancelMatch, "S2C_CancelMatch", this);
            NetMessageManager.registMessage(MatchSuccess, "S2C_MatchSuccess", this);
            // The practice reply goes to S2C_StartPractice, which takes no action on it.
            NetMessageManager.registMessage(Practice, "S2C_StartPractice", this);
        }

        public void SendNetMsg(short msgid)
        {
        }

        public void PreViewData(string[] param)
        {
        }

        public void S2C_StartFight(object o)
        {
            MessageCenter.SendMessage("MatchSuccess", new KeyValuesUpdate("Users", allUser));
        }

        public void C2S_StartMatch(pbMatchType matchType)
        {
            var writer = GameNetManager.BeginSend(StartMatch, ClientType.Game, PackageType.RC4);
            // The chosen pbMatchType is the whole body of the start request.
            Serializer.Serialize<pbMatchType>(writer.BaseStream, matchType);
            GameNetManager.EndSend(ClientType.Game);
        }

        public void S2C_StartMatch(pbMatchType mt)
        {
            // The reply's pbMatchType is passed along under the "Start" key, so listeners receive
            // the mode that was returned.
            MessageCenter.SendMessage("MatchStatChange", new KeyValuesUpdate("Start", mt));
        }

        public void C2S_CancelMatch(pbMatchType type)
        {
            var writer = GameNetManager.BeginSend(CancelMatch, ClientType.Game, PackageType.RC4);
            // Only the message id is sent; no body follows it.
            GameNetManager.EndSend(ClientType.Game);
        }

        public void S2C_CancelMatch(pbId32 id)
        {
            MessageCenter.SendMessage("MatchStatChange", new KeyValuesUpdate("Cancel", id));
        }

        public void S2C_MatchSuccess(pbMatchSucc succ)
        {
            // Besides sending the event, a successful match stops every sound that is playing.
            MessageCenter.SendMessage("MatchStatChange", new KeyValuesUpdate("Success", allUser));
            SoundMgr.Instance.StopAll();
        }

        public void C2S_StartPractice(int id)
        {
            var writer = GameNetManager.BeginSend(Practice, ClientType.Game, PackageType.RC4);

            pbId32 pm = new pbId32();
            pm.id = id;
            Serializer.Serialize<int>(writer.BaseStream, id);

            GameNetManager.EndSend(ClientType.Game);
        }

        public void S2C_StartPractice(object o = null)
        {

        }
    }
}
