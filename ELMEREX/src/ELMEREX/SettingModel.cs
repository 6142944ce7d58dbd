/*
 * Implements IModel under the name "setting" and holds only a presenter reference. Clear, Init,
 * RegistNetMessage, SendNetMsg and PreViewData all have empty bodies, so it binds no network
 * messages and keeps no data of its own.
 */
using TinyNet;

namespace ELMEREX
{
    public class SettingModel : IModel
    {
        private Presenter m_presenter;
        public Presenter presenter
        {
            get
            {
                return m_presenter;
            }
            set
            {
                m_presenter = value;
            }
        }

        public string Name
        {
            get
            {
                return "setting";
            }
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
