/*
 * Model for the "battleloading" name that meets IModel with no behaviour of its own: the
 * lifecycle, preview and network methods are empty, and it only keeps the Presenter assigned to
 * it.
 */
using fastJSON;
using ProtoBuf;
using protobuf;
using UnityEngine;

namespace ELMEREX
{
    public class BattleLoadingModel : IModel
    {
        public BattleLoadingModel()
        {

        }

        Presenter m_presenter;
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

        /// <summary>
        /// The name matches the view that PvePreload, PvePrepare and TTransitionState close once
        /// battle resources are in place.
        /// </summary>
        public string Name
        {
            get { return "battleloading"; }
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
