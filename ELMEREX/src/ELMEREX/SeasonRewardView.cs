/*
 * A season reward screen. On opening, it first asks the season presenter to close all season views
 * and then runs Init. Its close button, the root's first object, closes this view and reopens the
 * main "season" view.
 */
using UnityEngine;
using DG.Tweening;
using protobuf;
using ELMEREX;

namespace ELMEREX
{
    public class SeasonRewardView : BaseView
    {
        Presenter _present;
        SeasonRewardRoot _root;
        SeasonModel _model;
        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            _root = root as SeasonRewardRoot;
            var res = base.Init(name, pre, root);
            _present = pre;
            this.InitOnce();
            return res;
        }

        private void InitOnce()
        {
            this.ViewOpenEvent += OnViewOpen;
            this.ViewCloseEvent += OnViewClose;
            RigisterButtonObjectEvent(_root.objs[0], OnClose);
        }

        private void OnViewOpen(BaseView v)
        {
            SeasonPresent sPresent = PresenterMgr.Instance.GetPresenter<SeasonPresent>("season");
            // Other season views are closed before this view initialises.
            sPresent.CloseAllView();
            Init();
        }

        private void OnViewClose(BaseView v)
        {

        }

        private void OnClose(GameObject go)
        {
            // Closing returns to the main season view through the presenter.
            Close();
            SeasonPresent sPresent = PresenterMgr.Instance.GetPresenter<SeasonPresent>("season");
            sPresent.OpenView("season");
        }

        private void Init()
        {
        }

        public void Refresh(int rid)
        {

        }
    }
}
