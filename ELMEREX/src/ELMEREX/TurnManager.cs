/*
 * Applies the game stage carried by a pbRubikCube snapshot on the client. Init reads the stage and
 * runs per-stage side effects, such as moving the battle out of Preload or making sure the theme
 * music is playing. It then asks the cube instance to check rotations when the stage has changed,
 * and raises OnStageChange once per change. IsMyTurn compares the local user with the acting user
 * in the same snapshot.
 */
using protobuf;
using System.Collections.Generic;
using UnityEngine;

namespace ELMEREX
{
    public class TurnManager : TurnBase
    {
        public TurnManager(pbRubikCube rubikCube) : base(rubikCube)
        {
        }

        protected override void Init()
        {
            base.Init();
            // Without a snapshot nothing below runs, so the stage and last-stage fields keep their
            // previous values.
            if (null == _rubikCube)
                return;

            // A missing game_stage becomes 0 before the cast to GameStage.
            _gameStage = (GameStage)_rubikCube.game_stage.GetValueOrDefault();
            switch (_gameStage)
            {
                case GameStage.None:
                    break;
                case GameStage.Loading:
                    break;
                case GameStage.Transition:
                    // Only a battle still in Preload is moved on, so repeated Init calls during
                    // the Transition stage do not re-enter that state.
                    if (_currentBattle.GetState() == "Preload")
                    {
                        _currentBattle.ChangeState("Transition");
                    }

                    break;
                case GameStage.Prepare:
                    break;
                case GameStage.NewTurn:

                    config_theme theme2 = _currentBattle.GetTheme();
                    // Checking IsPlaying first keeps the track from restarting each time Init runs
                    // while the same theme is already playing.
                    if (!SoundMgr.Instance.IsPlaying(theme2.bg_music))
                    {
                        SoundMgr.Instance.PlayBgMusic(theme2.bg_music);
                    }
                    break;
                case GameStage.EventJudge:
                    break;
                case GameStage.StageStart:
                    config_theme theme3 = _currentBattle.GetTheme();

                    if (!SoundMgr.Instance.IsPlaying(theme3.bg_music))
                    {
                        SoundMgr.Instance.PlayBgMusic(theme3.bg_music);
                    }
                    break;
                case GameStage.StagePrefinish:
                    config_theme theme5 = _currentBattle.GetTheme();
                    if (!SoundMgr.Instance.IsPlaying(theme5.bg_music))
                    {
                        SoundMgr.Instance.PlayBgMusic(theme5.bg_music);
                    }
                    break;
                case GameStage.StageEnd:
                    break;
                case GameStage.TurnEnd:
                    break;
                case GameStage.Over:
                    break;
            }

            // Skipped for StagePrefinish and when the stage is unchanged, so repeated Init calls
            // within one stage do not repeat the rotation check.
            if (_gameStage != GameStage.StagePrefinish && RubikMgr.Instance.RubikInstance != null && _lastGameStage != _gameStage)
            {
                RubikMgr.Instance.RubikInstance.CheckRotateException(-1);
            }

            if (null != OnStageChange)
            {
                if (_lastGameStage != _gameStage)
                {
                    OnStageChange(_gameStage);
                }
                // _lastGameStage is written only here, so while no handler is attached each later
                // Init compares against the last stage seen while a handler was present.
                _lastGameStage = _gameStage;
            }
        }

        public override bool IsMyTurn()
        {
            return _userModel.userInfo.id == _rubikCube.current_act_user_id;
        }
    }
}
