/*
 * Shows level progress for a PVE run as a "done/total" label and a fill bar, and puts the current
 * level's target description into two labels. Each "PveUpdatePresent" message received while the
 * view is open counts one more finished level. The reset button fires a UI trigger event and shows
 * a tip.
 */
using UnityEngine;

namespace ELMEREX
{
    public class PveView : BaseView
    {
        private int levelCount;
        private int finishLevelCount;

        private PvePresent _present;

        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            var r = base.Init(name, pre, root);
            _present = pre as PvePresent;
            InitOnce();
            return r;

        }

        private void InitOnce()
        {
            ViewOpenEvent += OnViewOpen;
            ViewCloseEvent += OnViewClose;
            RigisterButtonObjectEvent(root.GetGO("ResetBtn"), ClickResetBtn);
        }

        private void OnViewOpen(BaseView v)
        {
            Init();
            MessageCenter.AddMsgListener("PveUpdatePresent", UpdatePresent);
        }

        private void OnViewClose(BaseView v)
        {
            MessageCenter.RemoveMsgListener("PveUpdatePresent", UpdatePresent);
        }

        private void Init()
        {
            root.allItemChildren[0].imgList[0].fillAmount = 0;
            root.allItemChildren[0].textList[1].SetText(Data.CurrLevelInitData.target_des);
            root.allItemChildren[0].textList[2].SetText(Data.CurrLevelInitData.target_des);
            levelCount = TriggerMgr.Instance.GetLevelCount();
            // Starts at -1 because UpdatePresent, called just below, increments before drawing,
            // which gives 0 on opening.
            finishLevelCount = -1;
            UpdatePresent();
            root.GetGO("FloatObj").SetActive(true);
        }

        private void ClickResetBtn(GameObject go)
        {
            TriggerMgr.Instance.TryTriggerByEvent(TriggerEventType.uiEvent);
            PresenterMgr.Instance.GetPresenter<TipsPresent>("tips").ShowFloatTipWithKey("common_37");
        }

        /// <summary>
        /// Example: the third message with 5 levels shows "3/5" and a fill of 0.6.
        /// </summary>
        private void UpdatePresent(KeyValuesUpdate kvu = null)
        {
            ++finishLevelCount;
            root.allItemChildren[0].textList[0].text = finishLevelCount + "/" + levelCount;
            root.allItemChildren[0].imgList[0].fillAmount = (float)finishLevelCount / (float)levelCount;
        }
    }
}
