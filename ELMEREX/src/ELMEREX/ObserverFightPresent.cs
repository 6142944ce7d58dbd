/*
 * Presenter for watching a fight as an observer; it has no model of its own and uses
 * FightPresent's FightModel. On Open it registers for the network-connected event and with
 * PauseMgr. Pausing leaves the observed fight, and resuming asks the server for the fight status.
 * GetFightStatus turns that status into a dialog whose button leads back to main or into
 * EnterFight, and FightConnected logs in to the fight when the fight client reports connected.
 */
using System;
using TinyNet;

namespace ELMEREX
{
    public class ObserverFightPresent : Presenter,IPauseObj
    {
        EnterMode _enter;

        public EnterMode FightEnterMode
        {
            get
            {
                return _enter;
            }
            set
            {
                _enter = value;
            }
        }

        public override void UpdateLogic(float deltaTime)
        {
            base.UpdateLogic(deltaTime);
        }

        public override bool Open()
        {
            GameEventManager.registerIn(GameEventManager.NetWorkConnected, this, "FightConnected");
            PauseMgr.Instance.AddObj(this);
            return true;
        }

        public FightModel GetModel()
        {
            FightPresent fp = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            return fp.GetModel();
        }

        /// <summary>
        /// Reacts only to the fight client. It first calls CheckRotateException(-1) on an active
        /// Rubik instance, then sends LoginFight.
        /// </summary>
        public void FightConnected(ClientType ctype)
        {
            if (ctype == ClientType.Fight)
            {
                if (RubikMgr.Instance.RubikInstance != null)
                {
                    RubikMgr.Instance.RubikInstance.CheckRotateException(-1);
                }
                model.SendNetMsg(FightModel.LoginFight);
            }
        }
        
        public void UnSelectItem()
        {

        }

        public void Pause()
        {
            if (BattleManager.Instance.CurrentBattle != null && BattleManager.battleType == BattleType.Observer)
            {   //观察战斗
                GameNetManager.instance.ExitFight(false);
            }
        }

        /// <summary>
        /// If no observer view is open, the game returns to login instead of querying the server.
        /// </summary>
        public void Resume()
        {
            if (BattleManager.Instance.CurrentBattle != null && BattleManager.battleType == BattleType.Observer)
            {   //观察战斗
                ObserverFightPresent cfp = PresenterMgr.Instance.GetPresenter<ObserverFightPresent>("observerfight");
                if (!cfp.HasOpenView())
                {
                    GameManager.Instance.BackToLogin();
                    return;
                }

                GetModel().C2S_QueryFightStatus();
            }
        }

        /// <summary>
        /// Status 2 means the fight has ended; if still observing, a confirm dialog leads to
        /// BackToMain. Statuses 1 and 3 set their own text and buttons, and any other value shows
        /// the confirm/cancel dialog with no text key set. The chosen button index goes to
        /// EnterFight.
        /// </summary>
        public void GetFightStatus(int status)
        {
            if (status == 2)
            {   //战斗已经结束 退出去吧
                if (BattleManager.Instance.CurrentBattle != null && BattleManager.battleType == BattleType.Observer)
                {   //观察战斗
                    TipsPresent tp = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                    TipsParam tpm = new TipsParam();
                    tpm.Key = "net_tips_5";
                    tpm.Type = TipsType.DialogWithConfirm;
                    tpm.OnClickAction = (p) => { BackToMain(p); };
                    tp.ShowTip(tpm);
                }
            }
            else
            {
                TipsPresent tp = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                TipsParam tpm = new TipsParam();
                if (status == 1)
                {   //不存在的战斗
                    tpm.Key = "net_tips_6";
                    tpm.LeftBtnKey = "dialog_tip1";
                    tpm.RightBtnKey = "dialog_tip2";
                }
                if (status == 3)
                {   //没有被邀战人
                    tpm.Key = "net_tips_8";
                    tpm.RightBtnKey = "dialog_tip3";
                }
                tpm.Type = TipsType.DialogWithConfirmCancel;
                tpm.OnClickAction = (p) => { EnterFight(p); };
                tp.ShowTip(tpm);
            }
        }

        public void BackToMain(int param)
        {
            GameNetManager.instance.QuitCurrFight(param);
        }

        /// <summary>
        /// Button 0 reconnects to the fight, marking the entry as Insert when no battle is running;
        /// any other value exits the fight and quits with that value.
        /// </summary>
        public void EnterFight(int param)
        {
            if (param == 0)
            {   //进入战斗
                if (BattleManager.Instance.CurrentBattle == null)
                {
                    FightEnterMode = EnterMode.Insert;
                }
                GetModel().ConnectServer();
            }
            else
            {   //不进入战斗 退出战斗 退出游戏
                FightModel fm = GetModel();
                fm.C2S_ExitFight();
                BackToMain(param);
            }
        }
    }
}
