/*
 * Drives the fight screen's connection and pause lifecycle. Open subscribes FightConnected to
 * network connection events, and once the fight client connects it sends the fight login through
 * the model. Pause and Resume act only for Daily and Dungeon battles. Resume either returns to
 * login or asks the server for the fight status. GetFightStatus turns that status into a scene
 * reload or a dialog, and the dialog's button value is fed into EnterFight, which reconnects or
 * quits.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using protobuf;
using TinyNet;
using DG.Tweening;

namespace ELMEREX
{
    public class FightPresent : Presenter,IPauseObj
    {
        public Action initCallBack;

        private EnterMode _enter;
        public EnterMode FightEnterMode
        {
            get{ return _enter; }
            set{ _enter = value;}
        }

        public override void UpdateLogic(float deltaTime)
        {
            base.UpdateLogic(deltaTime);
        }

        public override bool Open()
        {
            // The handler is registered by its method name, so renaming FightConnected would break
            // this subscription.
            GameEventManager.registerIn(GameEventManager.NetWorkConnected, this, "FightConnected");
			PauseMgr.Instance.AddObj(this);
            return true;
        }

        public FightModel GetModel()
        {
            return model as FightModel;
        }

        /// <summary>
        /// Ignores connections of any other client type. The rubik rotation check with -1 runs
        /// before the fight login is sent.
        /// </summary>
        public void FightConnected(ClientType ctype)
        {
            if (ctype == ClientType.Fight)
            {
                if (RubikMgr.Instance.RubikInstance!=null)
                {
                    RubikMgr.Instance.RubikInstance.CheckRotateException(-1);
                }   
                model.SendNetMsg(FightModel.LoginFight);
            }
        }

        /// <summary>
        /// Daily, Dungeon and Pve all clear the fight view's selection and the selection commands.
        /// Any other battle type leaves both untouched.
        /// </summary>
        public void UnSelectItem()
        {
            if (BattleManager.battleType == BattleType.Daily || BattleManager.battleType == BattleType.Dungeon)
            {
                (GetView("fight") as FightView).UnSelectItem();
                FightCmdMgr.Instance.SelectItemCmdClear();
            }
            else if (BattleManager.battleType == BattleType.Pve)
            {
                (GetView("fight") as FightView).UnSelectItem();
                FightCmdMgr.Instance.SelectItemCmdClear();
            }
        }
		/// <summary>
		/// Does nothing during a scene transition or with no current battle. Only Daily and Dungeon
		/// battles leave the fight on pause.
		/// </summary>
		public void Pause(){
			if (GameTransition.Instance.inTransition == false && BattleManager.Instance.CurrentBattle != null)
			{
				if (BattleManager.battleType == BattleType.Daily || BattleManager.battleType == BattleType.Dungeon)
				{
					GameNetManager.instance.ExitFight();
				}
			}
		}
		/// <summary>
		/// Uses the same guards as Pause. If the fight presenter has no open view, the game goes
		/// back to login instead of querying the fight status.
		/// </summary>
		public void Resume(){	
			if (GameTransition.Instance.inTransition == false && BattleManager.Instance.CurrentBattle != null)
			{
				if (BattleManager.battleType == BattleType.Daily || BattleManager.battleType == BattleType.Dungeon)
				{
					var presenter = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
					if(!presenter.HasOpenView())
					{
						GameManager.Instance.BackToLogin();
						return;
					}
					(model as FightModel).C2S_QueryFightStatus();
				}
			}
		}
		/// <summary>
		/// A Dungeon battle with status 1 re-enters at once. Any other Dungeon status closes the
		/// guide views, destroys the current battle and loads the Transition scene in Dungeon mode.
		/// For other battle types, status 2 only shows a confirm dialog for a running Daily battle,
		/// and that dialog quits through BackToMain. Statuses 1, 3 and 4 set their dialog and
		/// button keys; any other status shows the dialog without keys. Every status other than 2
		/// routes the clicked value to EnterFight.
		/// </summary>
		public void GetFightStatus(int status)
		{
			if (BattleManager.battleType == BattleType.Dungeon)
			{
				if(status == 1) // fight exist
				{
					EnterFight(0);
					return;
				}
				var presenter = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
				var guidePresent = PresenterMgr.Instance.GetPresenter("guidefight") as GuideFightPresent;
				guidePresent.CloseAllView();
				if (BattleManager.Instance.CurrentBattle != null)
				{
					// The old battle is destroyed before its reference is dropped, so it is not
					// left running when the scene changes.
					BattleManager.Instance.CurrentBattle.OnDestroy();
					BattleManager.Instance.CurrentBattle = null;
				}
				SceneTransition.Mode = GameMode.Dungeon;
				SceneManager.LoadScene("Transition");
				return;
			}
			if (status == 2)
			{
				if (BattleManager.Instance.CurrentBattle != null && BattleManager.battleType == BattleType.Daily)
				{
					var tipPresent = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
					TipsParam param = new TipsParam();
					param.Key = "net_tips_5";
					param.Type = TipsType.DialogWithConfirm;
					param.OnClickAction = BackToMain;
					tipPresent.ShowTip(param);
				}

			}
			else
			{
				var tipPresent = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
				TipsParam param = new TipsParam();
				if (status == 1)
				{
					param.Key = "net_tips_6";
					param.LeftBtnKey = "dialog_tip1";
					param.RightBtnKey = "dialog_tip2";
				}
				if (status == 3)
				{
					param.Key = "net_tips_8";
					param.RightBtnKey = "dialog_tip3";
				}
				if (status == 4)
				{
					param.Key = "dialog_tip6";
					param.LeftBtnKey = "common_33";
					param.RightBtnKey = "dialog_tip2";
				}
				param.Type = TipsType.DialogWithConfirmCancel;
				param.OnClickAction = EnterFight;
				tipPresent.ShowTip(param);
			}
		}
		
		/// <summary>
		/// Forwards the dialog's click value unchanged to QuitCurrFight.
		/// </summary>
		public void BackToMain(int param)
		{
			GameNetManager.instance.QuitCurrFight(param);
		}
		
		/// <summary>
		/// Both branches first set the login model's InFightStatus to 2. A param of 0 reconnects to
		/// the fight server. Any other value sends the exit-fight request and then quits through
		/// BackToMain with that same value.
		/// </summary>
		public void EnterFight(int param)
		{
			var lpresent = PresenterMgr.Instance.GetPresenter<LoginPresent>("login");
			var lmodel = lpresent.GetModel();
			lmodel.InFightStatus = 2;
			if (param == 0)
			{
				if(BattleManager.Instance.CurrentBattle == null)
				{
					// With no live battle, the reconnect is marked as an Insert entry.
					FightEnterMode = EnterMode.Insert;
				}
				(model as FightModel).ConnectServer();
			}
			else
			{
				FightModel fmodel = GetModel();
				fmodel.C2S_ExitFight();
				BackToMain(param);
			}
		}
    }





}
