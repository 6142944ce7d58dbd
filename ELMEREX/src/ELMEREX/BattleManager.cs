/*
 * Keeps the single current battle. Creating a battle tears down the previous one. Update forwards
 * each frame to the battle and then to the cube, skill, skill-effect and command-effect managers.
 * QuitCurrFight leaves the fight and returns either to login or to the main scene.
 */
using UnityEngine;

namespace ELMEREX
{
    public class BattleManager
    {
        public bool battleReady = false;
        public static BattleType battleType = BattleType.None;
        private static BattleManager _instance;
        public BattleBase CurrentBattle;//当前战斗

        public static BattleManager Instance
        {
            // The constructor stores itself in _instance, so the first access creates the instance
            // and later accesses reuse it.
            get { return _instance ?? (new BattleManager()); }
        }

        private BattleManager()
        {
            _instance = this;
        }

        public T CreateBattle<T>() where T : BattleBase,new()
        {
            if (CurrentBattle != null)
            {
                // The old battle's teardown runs before the new one is built, so its loaders and
                // input are released first.
                CurrentBattle.OnDestroy();
            }
            CurrentBattle = BattleBase.Create<T>();
            return CurrentBattle as T;
        }

        public void Update(float delta)
        {
            if (CurrentBattle != null)
            {
                // The managers tick only while a battle exists, always after the battle's own
                // update and in this order.
                CurrentBattle.Update(delta);
                RubikMgr.Instance.UpdateLogic(delta);
                SkillManager.Instance.Update(delta);
                SkillEffectMgr.Instance.Update(delta);

                CommandEffectMgr.Instance.UpdateLogic(delta);
            }
        }

        /// <summary>
        /// 退出当前战斗(包括单机和联网)
        /// </summary>
        public void QuitCurrFight()
        {
            // The network exit runs even when no battle is active.
            GameNetManager.instance.ExitFight(true);
            if (CurrentBattle != null)
            {
                BattleBase tmp = CurrentBattle;
                SoundMgr.Instance.StopAll();
                    // Branches on the static battleType rather than the battle's own Type: dungeon
                    // battles go back to login, all others rebuild the main scene.
                    if (battleType == BattleType.Dungeon)
                    {
                    tmp.OnDestroy();
                    CurrentBattle = null;
                    GameManager.Instance.BackToLogin();
                }
                else
                {
                    tmp.OnDestroy();
                    CurrentBattle = null;
                    MainPresent mp = PresenterMgr.Instance.GetPresenter<MainPresent>("main");
                    mp.InitMainScene(false);
                }
            }
        }

    }
}
