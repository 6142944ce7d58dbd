/*
 * Plays the local player's turn automatically once Enable is set and enough stages have been
 * counted. The constructor subscribes OnGameStageChange to the TurnManager. Each StageStart rearms
 * the action, restarts the wait and, on the local player's turn, raises a stage count. Update does
 * nothing while disabled. Otherwise it turns auto mode on from the third counted stage and, after
 * 4 seconds of the local turn, calls DoAction. DoAction presses roll on the fight view and
 * schedules Delay to end the turn if auto mode is still on. Reset clears the count and wait, but
 * only while enabled.
 */
namespace ELMEREX
{
    //托管
    public class Trusteeship
    {
        private bool _enable;//有物品，可托管

        private bool _isTrusteeship;//是否托管中
        private bool _isDoAction;
        private float _waitTime;
        /// <summary>
        /// Four seconds, used both as the idle wait before rolling and as the delay between rolling
        /// and ending the turn.
        /// </summary>
        private const float _threshold = 4;

        private RubikBattle _battle;
        private TurnManager _tm;
        private int _stageCount;

        public Trusteeship(RubikBattle battle, TurnManager tm)
        {
            _tm = tm;
            _tm.OnStageChange += OnGameStageChange;
            _battle = battle;
        }

        //是否托管状态
        public bool IsTrusteeship
        {
            get
            {
                return _isTrusteeship;
            }
        }

        //开启托管
        public bool Enable
        {
            get
            {
                return _enable;
            }
            set
            {
                _enable = value;
            }
        }

        public void Update(float delta)
        {
            if (!Enable)
            {
                return;
            }

            // Auto mode starts at the third counted stage: counts 0 to 2 leave it off, and 3 or
            // more turn it on.
            _isTrusteeship = _stageCount >= 3;

            if (IsTrusteeship && _tm.IsMyTurn())
            {
                _waitTime += delta;
                if (_waitTime >= _threshold)
                {
                    // Runs every frame once the wait is reached, and _isDoAction limits it to one
                    // roll per stage.
                    DoAction();
                }
            }
        }

        public void Reset()
        {
            if (!Enable)
            {
                return;
            }
            _stageCount = 0;
            _waitTime = 0;
            _isTrusteeship = false;
        }

        //托管随机行为
        private void DoAction()
        {
            if (_isDoAction)
            {
                return;
            }

            _isDoAction = true;
            FightPresent fp = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            FightView view = fp.GetView("fight") as FightView;
            view.OnRollBt(null);


            TimerItem timer = TimeManager.Instance.GetTimer("Trusteeship");
            timer.RegistCallBack(_threshold, 1, Delay, null, true);
        }

        private void Delay(object o = null)
        {
            // Checked again because Reset may have switched auto mode off during the delay.
            if (_isTrusteeship)
            {
                FightPresent fp = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
                FightView view = fp.GetView("fight") as FightView;
                view.OnFinishedTurn(null);
            }
        }

        private void OnDestroy()
        {
            _tm.OnStageChange -= OnGameStageChange;
        }

        private void OnGameStageChange(GameStage gameStage)
        {
            switch (gameStage)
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
                    {
                        _isDoAction = false;
                        _waitTime = 0;
                        if (_tm.IsMyTurn())
                        {
                            _stageCount++;
                        }
                    }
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
    }
}
