/*
 * Prepare state that sets up play from a cube already stored in the fight model. It makes a
 * PveTurn over mModel.RubikCube and adds a Player for the first role. It then marks resources
 * loaded and closes the loading view. Next it creates the Rubik cube with player positions, items
 * and event items, and opens the battle view. The owner's Cube must already be set.
 */
using DG.Tweening;
using protobuf;
using UnityEngine;
using System.Collections.Generic;

namespace ELMEREX
{
    /// <summary>
    /// 演出准备节点 
    /// </summary>
    public class PvePrepare : FsmState<BattleBase>
    {
        private IFsm<BattleBase> _fsm;

        public PvePrepare() : base()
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
            _fsm = fsm;
            base.OnEnter(fsm);

            var mFightPresenter = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            var mModel = mFightPresenter.GetModel();

            _fsm.Owner.TM = new PveTurn(mModel.RubikCube);

            // Only the first role becomes a player here; any other roles in role_list get no
            // Player.
            Player player = new Player(mModel.RubikCube.role_list[0]);
            _fsm.Owner.AddPlayer(player);
            _fsm.Owner.OnResLoaded();

            PresenterMgr.Instance.CloseView("battleloading");

            RubikMgr.Instance.CreateRubik(_fsm.Owner.LocalPlayer.SquareId, _fsm.Owner.Cube.name);
            RubikMgr.Instance.RubikInstance.InitPlayerPosition(_fsm.Owner.LocalPlayer.SquareId, _fsm.Owner.GetAllPlayers());
            RubikMgr.Instance.RubikInstance.InitItem();
            RubikMgr.Instance.RubikInstance.InitEventItem();
            
            List<Player> list = _fsm.Owner.GetAllPlayers();
            _fsm.Owner.OpenView();
        }

    }
}
