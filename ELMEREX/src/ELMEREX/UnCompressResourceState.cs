/*
 * Pass-through state whose OnEnter immediately changes to LoadRes, so UnCompress leads through
 * LoadRes on to EnterGame.
 */
using Fsm;
using UnityEngine;

namespace ELMEREX
{
    public class UnCompressResourceState:GameState
    {
        public override string name
        {
            get
            {
                return UnCompress;
            }
        }

        protected internal override void OnEnter(IFsm<GameManager> fsm)
        {
            base.OnEnter(fsm);
            ChangeState(fsm,LoadRes);
        }
    }
}
