/*
 * Finish state that tears a battle down and returns to the main scene. It closes every view, stops
 * all sound, destroys the current BattleBase and clears BattleManager's reference to it. Then it
 * has the main presenter rebuild the main scene, passing false.
 */
namespace ELMEREX
{
    public class TFinishState : FsmState<BattleBase>
    {
        private IFsm<BattleBase> _fsm;

        public TFinishState()
            : base()
        {
        }

        public override string name
        {
            get
            {
                return "Finish";
            }
        }

        protected internal override void OnEnter(IFsm<BattleBase> fsm)
        {
            _fsm = fsm;
            base.OnEnter(fsm);
                        
            PresenterMgr.Instance.CloseAllViews();
            SoundMgr.Instance.StopAll();

            BattleBase battle = BattleManager.Instance.CurrentBattle;
            battle.OnDestroy();
            BattleManager.Instance.CurrentBattle = null;
                       
            PresenterMgr.Instance.GetPresenter<MainPresent>("main").InitMainScene(false);

        }


    }
}
