/*
 * Implements IModel under the key "notice" with only a presenter; it registers no messages and its
 * lifecycle methods are empty.
 */
using ProtoBuf;
using protobuf;
using TinyNet;

namespace ELMEREX
{
	public class NoticeModel : IModel
	{
		private Presenter m_presenter;

        public NoticeModel()
        {
        }

        public Presenter presenter { get { return m_presenter; } set { m_presenter = value; } }

        public string Name
        {
            get { return "notice"; }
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
