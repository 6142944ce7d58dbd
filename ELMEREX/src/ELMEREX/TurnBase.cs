/*
 * Base turn state for a battle, built from a protobuf pbRubikCube snapshot. The constructor stores
 * the cube and the current battle and fetches the user model from the "user" presenter. It then
 * copies the cube's user order into ActQueue and calls the virtual Init, which reads the stage
 * from the cube. OnChange reruns Init after the cube data changes. TurnTime and UpdateTurnTime
 * read and write the per-turn time on the cube's rule, which defaults to 20.
 */
using System;
using System.Collections.Generic;
using protobuf;

namespace ELMEREX
{
    public class TurnBase
    {
        protected GameStage _gameStage;//当前状态
        protected GameStage _lastGameStage;
        protected pbRubikCube _rubikCube;
        protected UserModel _userModel;
        protected BattleBase _currentBattle;

        public GameStage GameStage
        {
            get
            {
                return _gameStage;
            }
        }

        /// <summary>
        /// Returns 20 whenever there is no cube, no rule or no rule time; otherwise it returns the
        /// rule's time.
        /// </summary>
        public int TurnTime
        {
            get
            {
                if (_rubikCube != null && _rubikCube.rule != null)
                {
                    if (_rubikCube.rule.time != null)
                    {
                        return _rubikCube.rule.time.Value;
                    }
                }
                return 20;
            }
        }

        //房主修改后的时间
        public void UpdateTurnTime(int time)
        {
            // A cube without a rule (the tutorial's) gets one, as FightModel.UpdateTurnTime does.
            if (_rubikCube.rule == null)
            {
                _rubikCube.rule = new pbFightRule();
            }
            // Written into the cube object itself, so TurnTime reads it back from then on. It
            // requires a non-null cube.
            _rubikCube.rule.time = time;
        }

        /// <summary>
        /// A public delegate field, so subscribers attach with += and detach with -=.
        /// </summary>
        public Action<GameStage> OnStageChange;

        /// <summary>
        /// Stays an empty list when the cube is null. Otherwise it is a copy of user_order_list, so
        /// editing it leaves the cube's list unchanged.
        /// </summary>
        public List<int> ActQueue = new List<int>();

        public TurnBase(pbRubikCube rubikCube)
        {
            _rubikCube = rubikCube;
            _currentBattle = BattleManager.Instance.CurrentBattle;

            UserPresent up = PresenterMgr.Instance.GetPresenter("user") as UserPresent;
            _userModel = up.GetModel();

            pbRubikCube p = rubikCube;
            if (p != null)
            {
                ActQueue = new List<int>(p.user_order_list);
            }

            // Init is virtual and called here, so an override runs before the derived constructor
            // body and sees only what this base constructor has set.
            Init();
        }

        protected virtual void Init()
        {
            // Reads game_stage from the cube without a null check, so it requires a cube.
            // TTurnManager's override adds that check.
            _gameStage = (GameStage)(_rubikCube.game_stage ?? 0);
            switch (_gameStage)
            {
                case GameStage.None:
                    break;
                case GameStage.Loading:
                    break;
                case GameStage.Transition:
                    break;
                case GameStage.Prepare:
                    break;
                case GameStage.NewTurn:
                    break;
                case GameStage.EventJudge:
                    break;
                case GameStage.StageStart:
                    break;
                case GameStage.StagePrefinish:
                    break;
                case GameStage.StageEnd:
                    break;
                case GameStage.TurnEnd:
                    break;
                case GameStage.Over:
                    break;
                default:
                    break;
            }
        }

        //当TurnBase数据发生变化的使触发
        public void OnChange()
        {
            Init();
        }

        //是否轮到玩家
        public virtual bool IsPlayerTurn(int? uid)
        {
            return uid == _rubikCube.current_act_user_id;
        }

        //是否轮到本地玩家
        public virtual bool IsMyTurn()
        {
            // By default no turn counts as the local player's.
            return false;
        }

        public virtual void Update(float delta)
        {
        }
    }
}
