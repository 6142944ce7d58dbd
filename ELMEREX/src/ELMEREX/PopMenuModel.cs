/*
 * Implements IModel under the key "popmenu" with only a presenter slot; it registers no messages,
 * sends nothing and leaves every lifecycle method empty.
 */
using ProtoBuf;
using protobuf;
using TinyNet;

namespace ELMEREX
{
    public class PopMenuModel : IModel
    {
        private Presenter m_presenter;

        public PopMenuModel()
        {
        }

        //////////////////////////////////////////////////////////////////////////
        public Presenter presenter { get { return m_presenter; } set { m_presenter = value; } }

        public string Name
        {
            get { return "popmenu"; }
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
