/*
 * Final startup state: it finds the GameObject named Manager, calls its GameManager's EnterGame,
 * then initializes the SoundMgr on that same object.
 */
using Fsm;
using UnityEngine;

namespace ELMEREX
{
    public class EnterGameState : GameState
    {
        public override string name
        {
            get
            {
                return EnterGame;
            }
        }

        protected internal override void OnEnter(IFsm<GameManager> fsm)
        {
            base.OnEnter(fsm);
            GameObject parent=GameObject.Find("Manager");
            GameManager manager = parent.GetComponent<GameManager>();
            manager.EnterGame();
            
            SoundMgr soundMgr = parent.GetComponent<SoundMgr>();
            soundMgr.Init();
        }
    }
}
