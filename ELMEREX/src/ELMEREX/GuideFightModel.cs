/*
 * Model named "guidefight" that only holds its presenter: Clear, Init, RegistNetMessage,
 * SendNetMsg and PreViewData are all empty, so it registers no handlers and sends nothing, and
 * presenter just reads and writes one private field.
 */
using UnityEngine;

namespace ELMEREX
{
    public class GuideFightModel : IModel
    {
        public string Name
        {
            get { return "guidefight"; }
        }

        private Presenter m_presenter = null;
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
        {//预览数据
        }
            
    }
}
