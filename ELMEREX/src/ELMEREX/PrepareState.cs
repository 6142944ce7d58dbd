/*
 * Places the battle on the cube once TransitionState switches here. It builds the rubik from the
 * local player's SquareId and the cube's name, positions all players and items, opens the battle
 * view and then marks the battle ready, relying on the cube and players made during preload.
 */
using UnityEngine;
using DG.Tweening;



namespace ELMEREX
{
    public class PrepareState : FsmState<BattleBase>
    {
        public PrepareState()
        {

        }

        public override string name
        {
            get
            {
                return "Prepare";
            }
        }

        protected internal override void OnEnter(IFsm<BattleBase> fsm)
        {
            base.OnEnter(fsm);
            
            RubikMgr.Instance.CreateRubik(fsm.Owner.LocalPlayer.SquareId, fsm.Owner.Cube.name);
            RubikMgr.Instance.RubikInstance.InitPlayerPosition(fsm.Owner.LocalPlayer.SquareId, fsm.Owner.GetAllPlayers());
            RubikMgr.Instance.RubikInstance.InitItem();

            fsm.Owner.OpenView();
            // 战斗准备完成
            BattleManager.Instance.battleReady = true;

        }
    }
}
