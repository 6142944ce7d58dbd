/*
 * Turn manager in which the local player always has the turn, because IsMyTurn returns true
 * without checking any user id. Its Init repeats the base stage read but returns first when no
 * cube was given. That matters because TurnBase's constructor calls Init with whatever cube it
 * received.
 */
using protobuf;

namespace ELMEREX
{
    //新手引导回合管理器
    public class TTurnManager : TurnBase
    {
        public TTurnManager(pbRubikCube rubikCube) : base(rubikCube)
        {

        }

        protected override void Init()
        {
            if (_rubikCube == null)
            {
                return;
            }

            // A cube without game_stage is treated as stage value 0.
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

        /// <summary>
        /// Ignores the cube's current acting user entirely.
        /// </summary>
        public override bool IsMyTurn()
        {
            return true;
        }
    }
}
