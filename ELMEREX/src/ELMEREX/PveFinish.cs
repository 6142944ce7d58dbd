/*
 * Ends a PvE battle within the battle FSM. On entry it clears battleReady, reads the rank of the
 * first result entry, and builds a DOTween sequence that plays the local player's win or fail
 * display. After that display the sequence opens the finish view. The view receives a
 * Gaussian-blurred texture when blurring is supported, and the main presenter's pveLevel is then
 * set from the current level data.
 */
using Fsm;
using DG.Tweening;
using UnityEngine;

namespace ELMEREX
{
    public class PveFinish : FsmState<BattleBase>
    {
        public override string name
        {
            get
            {
                return "Finish";
            }
        }

        private IFsm<BattleBase> _fsm;
        private Sequence _sequence;

        protected internal override void OnEnter(IFsm<BattleBase> fsm)
        {
            BattleManager.Instance.battleReady = false;

            _fsm = fsm;

            base.OnEnter(fsm);

            _sequence = DOTween.Sequence();

            var player = BattleManager.Instance.CurrentBattle.LocalPlayer as Player;

            FightPresent present = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            FightModel fm = present.GetModel();

            // Only the first ResultList entry is read, so an empty list throws; rank 1 counts as a
            // win and any other rank as a loss.
            var rank = fm.ResultList.list[0].rank;

            if (rank == 1)
            {
                _sequence.AppendCallback(player.ShowWin);
                _sequence.AppendInterval(1.5f);
            }else
            {
                _sequence.AppendCallback(player.ShowFailed);
                _sequence.AppendInterval(1.5f);
                // Both branches reach ShowFinishPanel at 2.5 s; on a loss the player is hidden at
                // 1.5 s.
                _sequence.AppendCallback(player.HidePlayer);
            }

            _sequence.AppendInterval(1f);//通知进行战斗结算
            _sequence.AppendCallback(ShowFinishPanel);
        }

        private float _delay = 4f;

        private float _delay1 = 4f;

        private void ShowFinishPanel()
        {
            // If the battle was cleared during the wait, neither the view nor pveLevel is touched.
            if (BattleManager.Instance.CurrentBattle == null)
            {
                return;
            }
            //界面战斗结果展示
            GaussianBlurTexture.Clear();
            if (GaussianBlurTexture.isSupported)
            {

                // With blur support the view opens inside the callback once the texture is ready;
                // otherwise it opens at once without one.
                GaussianBlurTexture.GetGaussianBlur((tex) =>
                {
                    FinishPresent finishPresent = PresenterMgr.Instance.GetPresenter<FinishPresent>("finish");
                    finishPresent.GaussTexture = tex;
                    finishPresent.OpenView("finish");
                }, true);
            }
            else
            {
                FinishPresent finishPresent = PresenterMgr.Instance.GetPresenter<FinishPresent>("finish");
                finishPresent.OpenView("finish");
            }

            // 刷新关卡
            MainPresent mp = PresenterMgr.Instance.GetPresenter<MainPresent>("main");
            mp.pveLevel = Data.CurrLevelInitData.id;
        }
    }
}
