/*
 * Ends the guided tutorial: each time this screen opens it closes the guidefight view. Its quit
 * button closes this view, sends the guide-saved flag through the user model and returns to login.
 * The root passed to Init is cast to FinishRoot, because its QuitBt is the only button wired.
 */
using UnityEngine;
using UnityEngine.UI;
using protobuf;

namespace ELMEREX
{
    public class GuideFinishView : BaseView
    {
        Presenter _present;
        FinishRoot _finishRoot;
        public GuideFinishView() { }
           
        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
             bool initRes= base.Init(name, pre, root);
             _present = pre;
             _finishRoot = root as FinishRoot;
             InitOnce();
             return initRes;
        }

        void InitOnce()
        {
            ViewOpenEvent += (OnViewOpen);
            ViewCloseEvent += (OnViewClose);
            EventTriggerListener.Get(_finishRoot.QuitBt).onClick = OnConfiirm;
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
            GuideFightPresent u_present = PresenterMgr.Instance.GetPresenter<GuideFightPresent>("guidefight");
            // This runs on every open, so the tutorial fight view is closed whenever this screen
            // appears.
            u_present.CloseView("guidefight");
        }

        void OnConfiirm(GameObject go)
        {
            Close();
            UserPresent u_present = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
            UserModel model=u_present.GetModel();
            // Close runs first, then the flag value 1 goes to the server before BackToLogin leaves
            // the current flow.
            model.C2S_SaveGuide(1);
            GameManager.Instance.BackToLogin();
        }
    }
}
