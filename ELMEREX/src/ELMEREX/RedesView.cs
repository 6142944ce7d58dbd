/*
 * Edits the player's description. The field is filled from the stored user info on opening; new
 * input is length-checked and filtered every frame, and confirming sends the text to the server.
 * The "UserDesChange" reply shows a success tip and closes the view; that listener exists only
 * while the view is open.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ELMEREX
{
    public class RedesView : BaseView
    {

        private PopMenuPresent _present;
        private InputField input;
        private string _lastInput;

        private FilterHelper _filter;

        private UserPresent userP;

        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            var r = base.Init(name, pre, root);
            _present = pre as PopMenuPresent;
            InitOnce();
            return r;
        }

        private void InitOnce()
        {
            input = root.GetGO("DesInput").GetComponent<InputField>();
            ViewOpenEvent += OnViewOpen;
            ViewCloseEvent += OnViewClose;
            // The warning receives half of info_des_max, so a maximum of 60 is shown as 30.
            root.GetGO("warn").GetComponent<Text>().Format("common_redes_warn", Data.Constant.info_des_max * 0.5f);
            RigisterButtonObjectEvent(root.GetGO("SureBtn"), ClickSureBtn);
            RigisterButtonObjectEvent(root.GetGO("CancelBtn"), ClickCancelBtn);
        }

        private void OnViewOpen(BaseView v)
        {
            Init();
            MessageCenter.AddMsgListener("UserDesChange", ChangeDesSuccessCallBack);
        }

        private void OnViewClose(BaseView v)
        {
            MessageCenter.RemoveMsgListener("UserDesChange", ChangeDesSuccessCallBack);
        }

        private void Init()
        {
            if (userP == null)
            {
                userP = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
            }
            if (!string.IsNullOrEmpty(userP.GetModel().userInfo.desc))
            {
                input.text = userP.GetModel().userInfo.desc;
            }
            else
            {
                input.text = string.Empty;
            }
            // A new filter is created on each opening.
            _filter = new FilterHelper();
        }

        /// <summary>
        /// Text containing '*' is rejected before the empty check; nothing is sent until both
        /// checks pass.
        /// </summary>
        private void ClickSureBtn(GameObject go)
        {
            if (input.text.Contains("*"))
            {
                PresenterMgr.Instance.GetPresenter<TipsPresent>("tips").ShowFloatTipWithKey("rename_3");
                return;
            }
            if (string.IsNullOrEmpty(input.text))
            {
                PresenterMgr.Instance.GetPresenter<TipsPresent>("tips").ShowFloatTipWithKey("rename_5");
                return;
            }
            userP.GetModel().C2S_UserChangeDes(input.text);
        }

        private void ClickCancelBtn(GameObject go)
        {
            Close();
        }

        private void ChangeDesSuccessCallBack(KeyValuesUpdate kvu)
        {
            PresenterMgr.Instance.GetPresenter<TipsPresent>("tips").ShowFloatTipWithKey("rename_1");
            Close();
        }

        public override void UpdateView(float deltatime)
        {
            base.UpdateView(deltatime);
            // _lastInput holds the last accepted text and starts as null, so the first frame
            // always runs the check. Input whose GameUtil.TextLength exceeds info_des_max goes
            // back to the last accepted text. Accepted input goes through the filter, and the
            // filtered result becomes the new baseline.
            if (input.text != _lastInput)
            {
                if (GameUtil.TextLength(input.text) > Data.Constant.info_des_max)
                {
                    input.text = _lastInput;
                    return;
                }
                input.text = _filter.Detect(input.text);
                _lastInput = input.text;
            }
        }
    }
}
