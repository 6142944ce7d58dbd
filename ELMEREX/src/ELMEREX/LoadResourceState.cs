/*
 * Pass-through state whose OnEnter immediately changes the machine to EnterGame, with no loading
 * of its own.
 */
using Fsm;
using UnityEngine;

namespace ELMEREX
{
    public class LoadResourceState : GameState
    {


        public override string name
        {
            get
            {
                return LoadRes;
            }
        }
        protected internal override void OnEnter(IFsm<GameManager> fsm)
        {
            base.OnEnter(fsm);
            ChangeState(fsm,EnterGame);
        }
    }
}
