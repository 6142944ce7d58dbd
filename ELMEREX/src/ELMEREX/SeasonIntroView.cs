/*
 * A season intro screen whose only control is a close button. The button is taken from the root's
 * first object. It closes this view and then asks the season presenter to open the "season" view.
 */
using UnityEngine;
using ELMEREX;

namespace ELMEREX
{
    public class SeasonIntroView : BaseView
    {
        Presenter _present;
        SeasonIntroRoot _sRoot;
        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            var res = base.Init(name, pre, root);
            _present = pre;
            // _sRoot is null when the root is not a SeasonIntroRoot, and InitOnce dereferences it.
            _sRoot = root as SeasonIntroRoot;
            this.InitOnce();
            return res;
        }

        private void InitOnce()
        {
            this.ViewOpenEvent += OnViewOpen;
            this.ViewCloseEvent += OnViewClose;
            RigisterButtonObjectEvent(_sRoot.objs[0], OnClose);
        }

        void OnClose(GameObject g)
        {
            // Closes this view before opening the main season view.
            Close();
            SeasonPresent sPresent = PresenterMgr.Instance.GetPresenter<SeasonPresent>("season");
            sPresent.OpenView("season");
        }

        private void OnViewOpen(BaseView v)
        {
            Init();
        }

        private void OnViewClose(BaseView v)
        {

        }

        private void Init()
        {
        }


    }
}
