/*
 * Reveals a battle player in two phases. OnGuideBegin sets the matching player's tower state to
 * Appear and schedules ShowPlayer on the GuideShowPlayer timer, and it returns false when no
 * battle is running. ShowPlayer later sets up that player in the Rubik instance and marks the
 * action done.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ELMEREX;

public class ShowPlayerAction : GuideActionBase
{
    private int _playerid = -1;

    public override void Init(params object[] ars)
    {
        _playerid = Convert.ToInt32(ars[0]);
    }

    public override bool OnGuideBegin()
    {
        BattleBase battle = BattleManager.Instance.CurrentBattle;
        if (battle == null)
            return false;
        List<Player> players = battle.GetAllPlayers();
        for (int i = 0; i < players.Count; i++)
        {
            // Nothing is scheduled when no NetViewId matches, so IsFinished stays false on this
            // path.
            if (players[i].NetViewId == _playerid)
            {
                TimeManager.Instance.GetTimer("GuideShowPlayer").RegistCallBack(2f, 1, new System.Action<object>(ShowPlayer), null, true);
                players[i].SetTowerState(TowerState.Appear);
                break;
            }
        }

        // Only the action whose Id is 10001 also sends C2S_GuideBegin.
        if (Id == 10001)
        {
            UserPresent presenter = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
            UserModel user = presenter.GetModel();
            user.C2S_GuideBegin(Id);
        }

        return true;
    }

    public void ShowPlayer(object o)
    {
        BattleBase battle = BattleManager.Instance.CurrentBattle;
        // With no battle, the callback returns before setting _isFinished. With a battle, it
        // finishes even if no PlayerId matches.
        if (battle == null)
            return;
        List<Player> players = battle.GetAllPlayers();
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].PlayerId == _playerid)
            {
                RubikMgr.Instance.RubikInstance.InitOnePlayer(0, players[i]);
                break;
            }
        }
        _isFinished = true;
    }

    public override bool OnGuideFinished()
    {
        return true;
    }

    public override bool IsFinished()
    {
        return _isFinished;
    }

}
