/*
 * Implements IModel for the "mibao" key with only a presenter slot; it registers no messages and
 * every lifecycle method is empty, so it holds no data.
 */
using ProtoBuf;
using protobuf;
using TinyNet;

namespace ELMEREX
{
    public class MiBaoModel : IModel
    {
        private Presenter m_presenter;

        public MiBaoModel()
        {
        }

        //////////////////////////////////////////////////////////////////////////
        public Presenter presenter { get { return m_presenter; } set { m_presenter = value; } }

        public string Name
        {
            get { return "mibao"; }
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
