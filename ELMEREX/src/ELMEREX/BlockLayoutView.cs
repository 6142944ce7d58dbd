/*
 * The Back button plays the main camera's block-layout animation in reverse. Once that reversed
 * clip has run past its start, the view closes itself and reopens the main view. DontTouch is the
 * flag that links the click to the per-frame check in UpdateView.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ELMEREX
{
    public class BlockLayoutView : BaseView
    {
        private bool DontTouch;
        private MainPresent main_present;

        private BlockLayoutPresent _present;
        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            bool b = base.Init(name, pre, root);
            _present = pre as BlockLayoutPresent;
            InitOnce();
            return b;
        }
        void InitOnce()
        {
            ViewOpenEvent += OnViewOpen;
            ViewCloseEvent += OnViewClose;
            RigisterButtonObjectEvent(root.GetGO("Back"), ClickBackBtn);
        }

        void OnViewOpen(BaseView v)
        {
            Init();
        }

        void OnViewClose(BaseView v)
        {
        }

        void Init()
        {
            // Cleared on every open so that a view reopened after a Back does not close itself on
            // the first frame.
            DontTouch = false;
            if (main_present == null)
            {
                main_present = PresenterMgr.Instance.GetPresenter<MainPresent>("main");
            }
        }


        /// <summary>
        /// A speed of -1 plays the clip backwards. main_present is fetched in Init when the view
        /// opens, so this handler relies on the view having been opened first.
        /// </summary>
        private void ClickBackBtn(GameObject go)
        {
            main_present.SetCameraAnimatorParam("speed", -1);
            main_present.CameraPlayAnimator("blocklayout");
            root.gameObject.SetActive(false);
            DontTouch = true;
        }

        public override void UpdateView(float deltatime)
        {
            if (DontTouch)
            {
                // Running backwards, normalizedTime falls below 0 once the clip passes its start,
                // for example from 0.3 to -0.02, and that is the cue to switch views.
                if (main_present.Main_Camera_Ani.GetCurrentAnimatorStateInfo(0).normalizedTime < 0)
                {
                    Close();
                    PresenterMgr.Instance.OpenView("main");
                }
                return;
            }
        }
    }
}
