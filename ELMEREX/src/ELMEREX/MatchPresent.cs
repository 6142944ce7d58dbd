/*
 * Presenter for matchmaking: it passes start, cancel and practice requests to MatchModel. Once
 * opened, it registers with PauseMgr, so pausing the game cancels a match in progress through the
 * open match view.
 */
using System.Collections.Generic;

namespace ELMEREX
{
    public class MatchPresent : Presenter,IPauseObj
    {
        public bool _enterRoom;
        public protobuf.pbMatchType MatchType;
        public override void Init(string name, List<string> views, IModel mod, string viewname = "")
        {
            base.Init(name, views, mod, viewname);
            _enterRoom = false;
        }

        /// <summary>
        /// Calls the match view's cancel action only when that view is open.
        /// </summary>
        public void Pause()
        {
            BaseView bv = GetView("match");
            if(bv != null && bv.IsOpen)
            {
                (bv as MatchView).ClickCancelMatch();
            }
        }

        public void Resume()
        {

        }

        public override bool Open()
        {
            PauseMgr.Instance.AddObj(this);
            return true;
        }

        public MatchModel GetModel()
        {
            return model as MatchModel;
        }

        public void StartMatch(protobuf.pbMatchType type)
        {
            (model as MatchModel).C2S_StartMatch(type);
        }

        /// <summary>
        /// Sends the type held in MatchType, which StartMatch does not set, so callers must keep
        /// the field in step with the running match.
        /// </summary>
        public void CancelMatch()
        {
            (model as MatchModel).C2S_CancelMatch(MatchType);
        }

        public void StartPractice(int type)
        {
            (model as MatchModel).C2S_StartPractice(type);
        }
    }
}
