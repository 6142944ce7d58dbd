/*
 * Buys a gacha draw. C2S_BuyNiuDan sends an empty request under one id and tags the coin channel
 * as Gacha. The reply under the same id reaches S2C_BuyNiuDan, which broadcasts the returned int
 * as "BuyNiuDan".
 */
using ProtoBuf;
using protobuf;
using TinyNet;

namespace ELMEREX
{
	public class NiuDanModel : IModel
	{
        public NiuDanModel()
        {
        }
		private Presenter m_presenter;

		short BuyNiuDan = 13007;

		public Presenter presenter { get { return m_presenter; } set { m_presenter = value; } }

		public string Name
        {
            get { return "niudan"; }
        }

        public void Clear()
        {
        }

        public void Init()
        {
        }

        public void RegistNetMessage()
        {
			NetMessageManager.registMessage(BuyNiuDan, "S2C_BuyNiuDan", this);
        }

        public void SendNetMsg(short msgid)
        {
        }

        public void PreViewData(string[] param)
        {
        }


        public void C2S_BuyNiuDan()
        {
			var writer = GameNetManager.BeginSend(BuyNiuDan, ClientType.Game, PackageType.RC4);
			GameNetManager.EndSend(ClientType.Game);
			// Set after EndSend, the same order the mail and task claims use when they tag their
			// channel.
			ThinkingGameInterface.CoinChannel = Coin_Channel.Gacha;
        }

		public void S2C_BuyNiuDan(int id)
		{
			MessageCenter.SendMessage("BuyNiuDan", new KeyValuesUpdate(string.Empty, id));
		}

	}
}
