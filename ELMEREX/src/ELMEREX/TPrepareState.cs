/*
 * Prepare state that places the battle on the cube. It creates the Rubik cube at the local
 * player's square, named after the owner's Cube object, and positions all players on it. Then it
 * sets BattleManager.battleReady. LocalPlayer and Cube must already be set.
 */
using UnityEngine;

namespace ELMEREX
{
    /// <summary>
    /// 准备战斗节点
    /// </summary>
    public class TPrepareState : FsmState<BattleBase>
    {

        public TPrepareState()
            : base()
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
            BattleManager.Instance.battleReady = true;
        }




    }
}
