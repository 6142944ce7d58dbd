/*
 * Runs a rename popup: it checks a typed nickname locally and sends it to the server through the
 * user model. InitOnce runs once to show the rename cost and the length warning and to wire the
 * buttons. Each time the view opens, Init clears the input and shows either the cost or the plain
 * label, based on the remaining nickname-change count. While the view is open, UpdateView caps and
 * filters the text every frame. ClickSureBtn validates the text before sending it, and the
 * "UserNameChange" listener, which exists only between open and close, shows a success tip and
 * closes the view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace ELMEREX
{
    public class RenameView: BaseView
    {
        private PopMenuPresent _present;

        private InputField input;
        /// <summary>
        /// Last accepted input text; UpdateView compares the field against it every frame and
        /// restores it when the text grows past the length limit.
        /// </summary>
        private string _lastInput;
        private FilterHelper _filter;

        private UserPresent userP;

        public RenameView()
        {
        }

        public override bool Init(string name,Presenter pre,UIViewRoot root)
        {
            bool result = base.Init(name,pre,root);

            _present = pre as PopMenuPresent;

            InitOnce();

            return result;
        }

        private void InitOnce()
        {
            // change_name_cost is read as a pair: index 0 is an item id used to look up the cost
            // icon (and in ClickSureBtn to pick diamond or gold), and index 1 is the amount shown
            // on the button.
            root.GetGO("SureBtn").transform.Find("BuyCoin/Icon").GetComponent<Image>().sprite = ResourceManager.Instance.LoadSprite("ui/common",Data.Items[Data.Constant.change_name_cost[0]].icon);
            root.GetGO("SureBtn").transform.Find("BuyCoin").GetComponent<Text>().text = Data.Constant.change_name_cost[1] + string.Empty;
            input = root.GetGO("NameInput").GetComponent<InputField>();
            // The warning shows half of info_name_max, so a configured maximum of 16 displays 8.
            root.GetGO("warn").GetComponent<Text>().Format("common_rename_warn",Data.Constant.info_name_max * 0.5f);

            ViewOpenEvent += OnViewOpen;
            ViewCloseEvent += OnViewClose;

            RigisterButtonObjectEvent(root.GetGO("SureBtn"), ClickSureBtn);
            RigisterButtonObjectEvent(root.GetGO("CancelBtn"), ClickCancelBtn);
        }

        private void OnViewOpen(BaseView v)
        {
            Init();
            // Registered on every open and removed in OnViewClose, so the success callback only
            // fires while the popup is showing.
            MessageCenter.AddMsgListener("UserNameChange", ChangeNameSuccessCallBack);
        }

        private void OnViewClose(BaseView v)
        {
            MessageCenter.RemoveMsgListener("UserNameChange", ChangeNameSuccessCallBack);
        }

        private void Init()
        {
            // The user presenter is looked up on first open only and cached for later opens and
            // for ClickSureBtn.
            if(userP == null)
            {
                userP = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
            }

            input.text = string.Empty;

            // When change_nickname_times is above zero the button shows the price; at zero or null
            // it shows the plain text label, and ClickSureBtn also skips the currency check.
            if(userP.GetModel().userInfo.change_nickname_times.GetValueOrDefault() > 0)
            {
                root.GetGO("SureBtn").transform.Find("BuyCoin").gameObject.SetActive(true);
                root.GetGO("SureBtn").transform.Find("Text").gameObject.SetActive(false);
            }
            else
            {
                root.GetGO("SureBtn").transform.Find("BuyCoin").gameObject.SetActive(false);
                root.GetGO("SureBtn").transform.Find("Text").gameObject.SetActive(true);
            }
            // A new filter is created on each open, before UpdateView uses it to filter what is
            // typed.
            _filter = new FilterHelper();
        }

        private void ClickSureBtn(GameObject go)
        {
            // Checks run in a fixed order and stop at the first failure, each with its own tip
            // key; an asterisk is rejected before the cost is even looked at.
            if(input.text.Contains("*"))
            {
                PresenterMgr.Instance.GetPresenter<TipsPresent>("tips").ShowFloatTipWithKey("rename_3");
                return;
            }

            if(userP.GetModel().userInfo.change_nickname_times.GetValueOrDefault() > 0)
            {
                // Only item ids 1 and 2 are checked, against diamond and gold respectively; any
                // other cost item id skips the balance check. Example: cost {1, 100} with 80
                // diamonds shows common_10 with the item's localized name and stops.
                if(Data.Constant.change_name_cost[0] == 1)
                {
                    if(userP.GetModel().userInfo.diamond.GetValueOrDefault() < Data.Constant.change_name_cost[1])
                    {
                        string t = Data.GetLanguageValue(Data.Items[Data.Constant.change_name_cost[0]].name);
                        PresenterMgr.Instance.GetPresenter<TipsPresent>("tips").ShowFloatTipWithKey("common_10",t);
                        return;
                    }
                }
                else if(Data.Constant.change_name_cost[0] == 2)
                {
                    // Gold is read as a ulong here, so the configured amount is cast before the
                    // comparison.
                    if(userP.GetModel().userInfo.gold.GetValueOrDefault() < ( ulong ) Data.Constant.change_name_cost[1])
                    {
                        string t = Data.GetLanguageValue(Data.Items[Data.Constant.change_name_cost[0]].name);
                        PresenterMgr.Instance.GetPresenter<TipsPresent>("tips").ShowFloatTipWithKey("common_10",t);
                        return;
                    }
                }
            }

            // An empty name is caught only after the cost check, so a player short of currency
            // sees the currency tip even with an empty field.
            if(string.IsNullOrEmpty(input.text)) {
                PresenterMgr.Instance.GetPresenter<TipsPresent>("tips").ShowFloatTipWithKey("rename_5");
                return;
            }

            long temp = 0L;
            // Any text that fully parses as a long is refused: "12345" and "-42" are rejected,
            // while "a12" passes on to the next checks.
            if(long.TryParse(input.text,out temp)) {
                PresenterMgr.Instance.GetPresenter<TipsPresent>("tips").ShowFloatTipWithKey("rename_6");
                return;
            }

            if(input.text.Contains(" ")) {
                PresenterMgr.Instance.GetPresenter<TipsPresent>("tips").ShowFloatTipWithKey("rename_3");
                return;
            }

            // Rejects any character whose code minus 48 equals 12240, using the same tip as spaces
            // and asterisks.
            for(int i = 0;i < input.text.Length;i++) {
                if((input.text[i] - 48) == 12240) {
                    PresenterMgr.Instance.GetPresenter<TipsPresent>("tips").ShowFloatTipWithKey("rename_3");
                    return;
                }
            }

            // Sending the request does not close the view; closing happens in
            // ChangeNameSuccessCallBack when "UserNameChange" arrives.
            userP.GetModel().C2S_UserChangeName(input.text);
        }

        private void ClickCancelBtn(GameObject go)
        {
            Close();
        }

        private void ChangeNameSuccessCallBack(KeyValuesUpdate kvu)
        {
            PresenterMgr.Instance.GetPresenter<TipsPresent>("tips").ShowFloatTipWithKey("rename_1");
            Close();
        }

        public override void UpdateView(float deltatime)
        {
            base.UpdateView(deltatime);

            // Only runs when the text changed since the last accepted value. Over-length text is
            // replaced by the previous value and _lastInput is left as it was; otherwise the
            // filtered text becomes the new accepted value.
            if(input.text != _lastInput)
            {
                if(GameUtil.TextLength(input.text) > Data.Constant.info_name_max)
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
