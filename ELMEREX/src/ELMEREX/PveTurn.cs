/*
 * Tracks the PvE game stage from a cube record. Init reads the stage (an unset value reads as 0),
 * starts the theme's background music when the stage leaves Prepare, and raises OnStageChange when
 * the stage differs from the last one seen. IsMyTurn lets the local user act when no acting user
 * is set.
 */
using protobuf;

namespace ELMEREX
{
    public class PveTurn : TurnBase
    {
        public PveTurn(pbRubikCube rubik) : base(rubik)
        {

        }

        protected override void Init()
        {
            if (_rubikCube == null)
                return;

            int stage = _rubikCube.game_stage.GetValueOrDefault();
            _gameStage = (GameStage)stage;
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
            // _lastGameStage is updated only inside the OnStageChange block below, so without a
            // subscriber it keeps its old value for this comparison.
            if (_lastGameStage == GameStage.Prepare && _gameStage != GameStage.Prepare)
            {
                var theme = _currentBattle.GetTheme();
                SoundMgr.Instance.PlayBgMusic(theme.bg_music);
            }

            if (OnStageChange != null)
            {
                if (_lastGameStage != _gameStage)
                {
                    OnStageChange(_gameStage);
                }
                _lastGameStage = _gameStage;
            }

        }

        public override bool IsMyTurn()
        {
            // An acting user id of 0 counts as anyone's turn; otherwise it must equal the local
            // user's id.
            return (_rubikCube.current_act_user_id == 0 || _userModel.userInfo.id == _rubikCube.current_act_user_id);
        }
    }
}
