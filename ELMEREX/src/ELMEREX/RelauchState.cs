/*
 * Returns the client to the login screen without restarting. It tears down the current battle and
 * destroys the guide component, then clears login, fight and user data. All views and timers are
 * removed, resources are reloaded and login is opened. Finally the network connections are
 * rebuilt.
 */
using Fsm;
using UnityEngine;

namespace ELMEREX
{
    public class RelauchState : GameState
    {
        public override string name
        {
            get
            {
                return Relauch;
            }
        }

        protected internal override void OnEnter(IFsm<GameManager> fsm)
        {
            base.OnEnter(fsm);

            //1.打断战斗  销毁战斗
            var battle = BattleManager.Instance.CurrentBattle;
            if(battle != null)
            {
                // Default and Guide battles are destroyed; Observer and any other type are left
                // alone.
                switch (battle.Type)
                {
                    case BattleType.Default:
                        battle.OnDestroy();
                        break;
                    case BattleType.Guide:
                        battle.OnDestroy();
                        break;
                    case BattleType.Observer:
                        break;
                    default:
                        break;
                }
            }

            if(GuideManager.Instance != null)
            {
                UnityEngine.Object.Destroy(GuideManager.Instance);
            }


            //清空登陆信息和关卡信息
            var loginPst = PresenterMgr.Instance.GetPresenter<LoginPresent>("login");
            // LoginFlag and InFightStatus are reset so login starts over.
            LoginModel m = loginPst.GetModel();
            m.LoginFlag = false;

            PresenterMgr.Instance.CloseView("newplayerguide");

            //fight 状态
            m.InFightStatus = 0;


            UserModel um = PresenterMgr.Instance.GetPresenter<UserPresent>("user").GetModel();
            um.Clear();

            //2.清理所有界面
            PresenterMgr.Instance.DestroyAllViews();

            TimeManager.Instance.SafeRemoveAll();

            //开启Login界面
            ResourceLoading.Load();
            
            // Opened after DestroyAllViews, so the login view survives the clear.
            PresenterMgr.Instance.OpenView("login");
            // Leaves the fight, drops every connection, then reconnects only the Game client.
            GameNetManager.instance.ExitFight(true);
            GameNetManager.DisconnectAll();
            GameNetManager.instance.Reconnect(TinyNet.ClientType.Game);
        }
    }
}
