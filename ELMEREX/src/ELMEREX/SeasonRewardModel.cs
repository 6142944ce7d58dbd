/*
 * Implements IModel under the name "seasonreward" and holds only a presenter reference. Clear,
 * Init, RegistNetMessage, SendNetMsg and PreViewData all have empty bodies, so it binds no network
 * messages and keeps no data of its own.
 */
namespace ELMEREX
{
    public class SeasonRewardModel : IModel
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
                return "seasonreward";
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
