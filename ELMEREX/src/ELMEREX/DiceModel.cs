/*
 * Stub model named "dice" that meets the IModel contract without behaviour: initialisation,
 * clearing, preview and both network hooks do nothing, and the only state is the Presenter set
 * through the presenter property.
 */
using fastJSON;
using ProtoBuf;
using protobuf;
using UnityEngine;

namespace ELMEREX
{
    public class DiceModel : IModel
    {

        public DiceModel()
        {
        }

        private Presenter m_presenter;

        public Presenter presenter
        {
            get { return m_presenter; }
            set { m_presenter = value; }
        }

        public string Name
        {
            get { return "dice"; }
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
