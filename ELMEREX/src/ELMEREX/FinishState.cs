/*
 * Runs the end of a battle as a state of the battle state machine. On entry an observer goes
 * straight back to the main scene. Otherwise it reads the server's result list from the fight
 * model and queues a DOTween sequence: per-player win and lose animations, the local player's
 * victory effect, hiding of losers, and finally the result panel, with the last gap chosen by game
 * mode and result type. Each step reads the players' JudgePlayer codes, where 0 leads to ShowWin,
 * 1 to ShowFailed and 2 to nothing. After the queue is built, the local player's outcome is sent
 * to the SDK statistics call for four of the modes.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using protobuf;

namespace ELMEREX
{
    public class FinishState : FsmState<BattleBase>
    {
        /// <summary>
        /// Machine passed to OnEnter, kept by this state.
        /// </summary>
        private IFsm<BattleBase> _fsm;

        /// <summary>
        /// Result timeline, rebuilt on every OnEnter; AddResultAnimCB and AddHidePlayerCB append to
        /// whichever sequence is current, so they must run after it is created.
        /// </summary>
        private Sequence _sequence;

        /// <summary>
        /// Spawned victory effect; a non-null value also stops ShowVitoryFont from spawning a
        /// second copy.
        /// </summary>
        private GameObject _vitory;

        public FinishState()
        {

        }

        public override string name 
        {
            get
            {
                return "Finish";
            }
        }

        // 添加动画事件
        private void AddResultAnimCB()
        {
            // Appends to the shared _sequence in player-list order, so the list order sets the
            // timing. A code of 0 adds a 3 s wait before that player's ShowWin, and a code of 1
            // adds ShowFailed with no wait. Example: with [loser, winner], ShowFailed fires at 0 s
            // and ShowWin at 3 s; with [winner, loser], both fire at 3 s.
            List<Player> Players = BattleManager.Instance.CurrentBattle.GetAllPlayers();
            for (int i = 0; i < Players.Count; i++)
            {
                int result = Players[i].JudgePlayer();

                if ( result == 0 )
                {
                    _sequence.AppendInterval(3.0f);
                    _sequence.AppendCallback(Players[i].ShowWin);
                }
                else if (result == 1 )
                    _sequence.AppendCallback(Players[i].ShowFailed);
                else if (result == 2)
                {
                    // 平手
                }
            }
            
        }

        // 添加玩家动画
        void AddHidePlayerCB()
        {
            // Queues HidePlayer for each player whose code is 1, in list order and with no waits,
            // so all losers are hidden at the same point of the timeline, right after the interval
            // appended before this call.
            List<Player> Players = BattleManager.Instance.CurrentBattle.GetAllPlayers();
            for (int i = 0; i < Players.Count; i++)
            {
                int result = Players[i].JudgePlayer();

                if (result == 1)
                    _sequence.AppendCallback(Players[i].HidePlayer);
            }
        }

        protected internal override void OnEnter(IFsm<BattleBase> fsm)
        {
            // A fresh sequence is made on each entry; its intervals and callbacks run later as
            // DOTween updates it, not during this call.
            _sequence = DOTween.Sequence();
            _fsm = fsm;
            base.OnEnter(fsm);
            // 如果是观战
            if (BattleManager.battleType == BattleType.Observer)
            {
                // Observer path: closes every view, stops all sound, destroys the battle and
                // clears CurrentBattle, then loads the main scene and returns without queueing any
                // animation or SDK report.
                PresenterMgr.Instance.CloseAllViews();
                SoundMgr.Instance.StopAll();

                // 释放资源
                BattleBase battle = BattleManager.Instance.CurrentBattle;
                battle.OnDestroy();
                BattleManager.Instance.CurrentBattle = null;

                // 进入主界面
                PresenterMgr.Instance.GetPresenter<MainPresent>("main").InitMainScene(false);

                return;
            }

            // end 观战
            FightPresent fg = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            FightModel m = fg.GetModel();
            TimerItem timer = TimeManager.Instance.GetTimer("finish");

            // battle_type is nullable; a missing value becomes the default 0 before the cast to
            // GameMode.
            GameMode type = (GameMode)m.RubikCube.battle_type.GetValueOrDefault();

            // 等倒计时停止后
            float delayTime = 0.0f;

            // Without a result list nothing is queued and the SDK report is skipped, so no finish
            // panel opens on this path.
            if (m.ResultList == null || m.ResultList.list == null)
                return;

            // 根据玩法类型设置动画时间
            switch (type)
            {
                case GameMode.None:
                    break;
                case GameMode.Room:
                    // The gap before the finish panel comes from the first result's result_type: 2
                    // gives 3 s, and 1 or any other value gives 1 s. An empty list leaves the gap
                    // at 0 s and only logs a warning.
                    if (m.ResultList.list.Count > 0)
                    {
                        pbFightResult res = m.ResultList.list[0];
                        if (res.result_type.GetValueOrDefault() == 1)
                            delayTime = 1.0f;
                        else if (res.result_type.GetValueOrDefault() == 2)
                            delayTime = 3.0f;
                        else
                            delayTime = 1.0f;

                    }
                    else
                    {
                        Util.LogWarning("server result.list numtber is: {0}",m.ResultList.list.Count);
                    }

                    // Order matters: win and lose callbacks first, then the local player's step,
                    // then hiding losers, then the mode gap and the panel. Example with a local
                    // winner in [winner, loser] and result_type 2: ShowWin and ShowFailed run at 3
                    // s, the victory effect and the loser's hide at 4 s, and the panel at 7 s.
                    AddResultAnimCB();
                    PlayerBase local_base = BattleManager.Instance.CurrentBattle.LocalPlayer;
                    Player loc_p = local_base as Player;
                    // A local win adds 1 s and then the victory effect. Any other code adds 1.5 s
                    // and no effect, so a loss or draw still pauses before losers are hidden.
                    if (loc_p.JudgePlayer() == 0)
                    {
                        _sequence.AppendInterval(1.0f);
                        _sequence.AppendCallback(() =>
                        {
                            ShowVitoryFont();
                        });
                    }
                    else
                    {
                        _sequence.AppendInterval(1.5f);
                    }

                    AddHidePlayerCB();
                    _sequence.AppendInterval(delayTime);
                    _sequence.AppendCallback(ShowFinishPanel);
                    break;
                case GameMode.Normal:
                    // Same gap rule as Room, read from the first result.
                    if (m.ResultList.list.Count > 0)
                    {
                        pbFightResult res = m.ResultList.list[0];
                        if (res.result_type.GetValueOrDefault() == 1)
                            delayTime = 1.0f;
                        else if (res.result_type.GetValueOrDefault() == 2)
                            delayTime = 3.0f;
                        else
                            delayTime = 1.0f;

                    }
                    else
                    {
                        Util.LogWarning("server result.list numtber is: {0}",m.ResultList.list.Count);
                    }
                    AddResultAnimCB();
                    PlayerBase player = BattleManager.Instance.CurrentBattle.LocalPlayer;
                    Player p = player as Player;
                    if (p.JudgePlayer() == 0)
                    {
                        _sequence.AppendInterval(1.0f);
                        _sequence.AppendCallback(() =>
                        {
                            ShowVitoryFont();
                        });
                    }
                    else
                    {
                        _sequence.AppendInterval(1.5f);
                    }

                    AddHidePlayerCB();
                    _sequence.AppendInterval(delayTime);
                    _sequence.AppendCallback(ShowFinishPanel);
                    break;
                case GameMode.Ranking:
                    // Same gap rule as Room and Normal.
                    if (m.ResultList.list.Count > 0)
                    {
                        pbFightResult res = m.ResultList.list[0];
                        if (res.result_type.GetValueOrDefault() == 1)
                            delayTime = 1.0f;
                        else if (res.result_type.GetValueOrDefault() == 2)
                            delayTime = 3.0f;
                        else
                            delayTime = 1.0f;

                    }
                    else
                    {
                        Util.LogWarning("server result.list numtber is: {0}", m.ResultList.list.Count);
                    }
                    AddResultAnimCB();
                    PlayerBase playerR = BattleManager.Instance.CurrentBattle.LocalPlayer;
                    Player pR = playerR as Player;
                    if (pR.JudgePlayer() == 0)
                    {
                        _sequence.AppendInterval(1.0f);
                        _sequence.AppendCallback(() =>
                        {
                            ShowVitoryFont();
                        });
                    }
                    else
                    {
                        _sequence.AppendInterval(1.5f);
                    }

                    AddHidePlayerCB();
                    _sequence.AppendInterval(delayTime);
                    _sequence.AppendCallback(ShowFinishPanel);
                    break;
                case GameMode.Practice:
                    // Practice does not read result_type; its final gap is always 2 s.
                    delayTime = 2.0f;

                    AddResultAnimCB();
                    PlayerBase playerP = BattleManager.Instance.CurrentBattle.LocalPlayer;
                    Player pP = playerP as Player;
                    if (pP.JudgePlayer() == 0)
                    {
                        _sequence.AppendInterval(1.0f);
                        _sequence.AppendCallback(() =>
                        {
                            ShowVitoryFont();
                        });
                    }
                    else
                    {
                        _sequence.AppendInterval(1.5f);
                    }

                    AddHidePlayerCB();
                    _sequence.AppendInterval(delayTime);
                    _sequence.AppendCallback(ShowFinishPanel);
                    //判断是否在新手战斗过程中，赋值于新手标志
                    PresenterMgr.Instance.GetPresenter<MainPresent>("main").practice = true;
                    break;
                // Campaign and Dungeon set no gap, so the finish panel follows the hide step after
                // a 0 s interval.
                case GameMode.Campaign:

                    AddResultAnimCB();
                    PlayerBase playerC = BattleManager.Instance.CurrentBattle.LocalPlayer;
                    Player pC = playerC as Player;
                    if (pC.JudgePlayer() == 0)
                    {
                        _sequence.AppendInterval(1.0f);
                        _sequence.AppendCallback(() =>
                        {
                            ShowVitoryFont();
                        });
                    }
                    else
                    {
                        _sequence.AppendInterval(1.5f);
                    }

                    AddHidePlayerCB();
                    _sequence.AppendInterval(delayTime);
                    _sequence.AppendCallback(ShowFinishPanel);
                    break;
                case GameMode.Dungeon:

                    AddResultAnimCB();
                    PlayerBase playerD = BattleManager.Instance.CurrentBattle.LocalPlayer;
                    Player pD = playerD as Player;
                    if (pD.JudgePlayer() == 0)
                    {
                        _sequence.AppendInterval(1.0f);
                        _sequence.AppendCallback(() =>
                        {
                            ShowVitoryFont();
                        });
                    }
                    else
                    {
                        _sequence.AppendInterval(1.5f);
                    }

                    AddHidePlayerCB();
                    _sequence.AppendInterval(delayTime);
                    _sequence.AppendCallback(ShowFinishPanel);
                    break;
                // An unknown mode only logs an error. The sequence gets nothing appended, and
                // fightType stays -1, so nothing is reported either.
                default:
                    Util.LogError("no find this Gamemode {0}", (int)type);
                    break;
            }
            
            // SDK 过关统计
            UserModel um = PresenterMgr.Instance.GetPresenter<UserPresent>("user").GetModel();
            FightModel fightModel = PresenterMgr.Instance.GetPresenter<FightPresent>("fight").GetModel();
            // 根据不同模式通知sdk 传不同参数
            int fightType = -1;
            if ( type == GameMode.Normal ) 
            {
                fightType = FightTypeDefine.Fight_Match;
            }
            if ( type == GameMode.Ranking )   
            {
                fightType = FightTypeDefine.Fight_Season;
            }
            if ( type == GameMode.Room )
            {
                fightType = FightTypeDefine.Fight_Room;
            }
            if( type == GameMode.Practice )
            {
                fightType = FightTypeDefine.Fight_Practice;
            }
            if ( fightType > 0 ) 
            {
                // Finds the role whose user_id equals the local user id, then the result entry
                // with that same id, and sends one report built from the pair. Both loops stop at
                // the first match, and if either match is missing nothing is sent.
                foreach( pbRole role in fightModel.RubikCube.role_list)
                {
                    if ( role.user_id.Value == um.GetUserId())
                    {
                        foreach( pbFightResult result in m.ResultList.list)
                        {
                            if (result.user_id.Value == um.GetUserId())
                            {
                                // realtimeSinceStartup is truncated to int before FightStartTime
                                // is subtracted, so a clock of 125.8 with a stored start of 20
                                // sends 105.
                                int fightTime = (int)Time.realtimeSinceStartup - fightModel.FightStartTime;
                                ThinkingGameInterface.Instance.FightResult(fightType, role.tower_id.Value, role.player_id.Value, fightTime, result.rank.Value);
                                break;
                            }
                        }
                        break;
                    }
                }
            }
        }

        void ShowVitoryFont()
        {
            // Repeated calls within the life of this state object add no second effect once one
            // exists.
            if (_vitory != null)
                return;

            FightPresent fg = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            FightView v = fg.GetView("fight") as FightView;


            // If the fight view is not open as a FightView, nothing is spawned and _vitory stays
            // null, so a later call tries again.
            if (v != null)
            {
                GameObject blood = ResourceManager.Instance.LoadGameObject("effect/vfx_ui_fight_victory");
                // SetParent with false keeps the local transform, so the position set next is
                // relative to the view root: centred horizontally and 220 units up.
                blood.transform.SetParent(v.root.transform, false);
                blood.transform.localPosition = new Vector3(0, 220, 0);

                _vitory = blood;
            }
        }

        /// <summary>
        /// 显示Finish界面
        /// </summary>
        void ShowFinishPanel()
        {

            // This runs later on the sequence, and the battle may have been cleared by then; in
            // that case no panel opens.
            if (BattleManager.Instance.CurrentBattle == null)
                return;
            // 显示结果界面
            GaussianBlurTexture.Clear();
            // With blur support, the panel opens only inside the capture callback, after
            // GaussTexture is set, so the view has the blurred texture when it opens. Otherwise it
            // opens at once without one.
            if (GaussianBlurTexture.isSupported)
            {
                GaussianBlurTexture.GetGaussianBlur((tex) =>
                {
                    FinishPresent presenter = PresenterMgr.Instance.GetPresenter<FinishPresent>("finish");
                    presenter.GaussTexture = tex;

                    presenter.OpenView("finish");

                }, true);
            }
            else
            {
                FinishPresent presenter = PresenterMgr.Instance.GetPresenter<FinishPresent>("finish");
                presenter.OpenView("finish");
            }
        }
    }
}
