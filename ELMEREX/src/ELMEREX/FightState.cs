/*
 * Registers the state named "Fight" on a BattleBase state machine. Each of its lifecycle overrides
 * only calls the base class, so it adds no behaviour of its own.
 */
using DG.Tweening;
using protobuf;
using UnityEngine;

namespace ELMEREX
{
    /// <summary>
    /// 顶层战斗状态。战斗过程有关的状态推测都在此状态下。
    /// </summary>
    public class FightState : FsmState<BattleBase>
    {
        public FightState() : base()
        {
        }

        public override string name => "Fight";

        protected internal override void OnInit(IFsm<BattleBase> fsm)
        {
            base.OnInit(fsm);
        }

        protected internal override void OnEnter(IFsm<BattleBase> fsm)
        {
            base.OnEnter(fsm);
        }

        protected internal override void OnUpdate(IFsm<BattleBase> fsm, float elapseSeconds)
        {
            base.OnUpdate(fsm, elapseSeconds);
        }
    }
}
