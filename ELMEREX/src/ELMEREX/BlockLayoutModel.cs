/*
 * IModel implementation named "blocklayout" whose lifecycle, preview and network methods are all
 * empty; its only state is the Presenter reference, which a caller sets through the presenter
 * property and reads back unchanged.
 */
using fastJSON;
using ProtoBuf;
using protobuf;
using UnityEngine;

namespace ELMEREX
{
    public class BlockLayoutModel : IModel
    {
        public BlockLayoutModel()
        {

        }

        public string Name
        {
            get { return "blocklayout"; }
        }

        public void Clear()
        {
        }

        public void Init()
        {
        }

        public void PreViewData(string[] param)
        {
        }

        public void RegistNetMessage()
        {
        }

        public void SendNetMsg(short msgid)
        {
        }

        private Presenter m_presenter;

        public Presenter presenter
        {
            get { return m_presenter; }
            set { m_presenter = value; }
        }
    }
}
