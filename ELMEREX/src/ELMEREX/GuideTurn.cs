/*
 * Turn handling for the guide battle: it reads the stage from each cube update, starts the theme's
 * background music when play leaves Prepare, and reports stage changes to OnStageChange.
 */
using System.Collections.Generic;
using protobuf;
using DG.Tweening;
using UnityEngine;

namespace ELMEREX
{
    public class GuideTurn:TurnBase
    {
        public GuideTurn(pbRubikCube rubik):base(rubik)
        {
        }
        protected override void Init()
        {
            if (_rubikCube == null) return;
            // A missing game_stage counts as 0 before the cast.
            int gameStage = _rubikCube.game_stage.GetValueOrDefault();
            _gameStage = (GameStage)gameStage;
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

            //2017/11/09  切换回合先视角播放背景音乐
            if (_lastGameStage == GameStage.Prepare && _gameStage != GameStage.Prepare)
            {
                var theme = _currentBattle.GetTheme();
                SoundMgr.Instance.PlayBgMusic(theme.bg_music);
            }

            // _lastGameStage is advanced only inside this block, so it tracks the stage only while
            // a handler is attached. The handler fires only when the stage actually changes.
            if (OnStageChange != null)
            {
                if (_lastGameStage != _gameStage)
                    OnStageChange(_gameStage);
                _lastGameStage = _gameStage;
            }
        }

        public override bool IsMyTurn()
        {
            // An acting user id of 0 counts as the local player's turn, which matches the guide
            // roles built by GuideCmdMgr, where user 0 is the player's own role. Any other id is
            // compared with the logged-in user's id.
            return _rubikCube.current_act_user_id == 0 ? true : _userModel.userInfo.id == _rubikCube.current_act_user_id;
        }
    }
}
