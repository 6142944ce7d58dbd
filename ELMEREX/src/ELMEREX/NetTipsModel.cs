/*
 * Implements IModel under the key "nettips" with just a presenter slot; no network messages are
 * registered and every lifecycle method is empty.
 */
using ProtoBuf;
using protobuf;
using TinyNet;

namespace ELMEREX
{
	public class NetTipsModel : IModel
	{
		private Presenter m_presenter;

        public NetTipsModel()
        {
        }

        public Presenter presenter { get { return m_presenter; } set { m_presenter = value; } }

        public string Name
        {
            get { return "nettips"; }
        }

        public void Clear()
        {
        }

        public void Init()
        {
        }

        public void RegistNetMessage()
        {
        }

        public void SendNetMsg(short msgid)
        {
        }

        public void PreViewData(string[] param)
        {
        }
	}
}
