/*
 * Leaves the guided fight for a dungeon when the step finishes. It closes all guide fight views,
 * destroys and clears the current battle if there is one, sets the transition mode to Dungeon and
 * loads the Transition scene.
 */
using ELMEREX;
using UnityEngine.SceneManagement;

public class StartDungeonAction : GuideActionBase
{
    public override void Init(params object[] ars)
    {
    }

    public override bool IsFinished()
    {
        return _isFinished;
    }

    public override bool OnGuideBegin()
    {
        return true;
    }

    public override bool OnGuideFinished()
    {
        FightPresent presenter = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
        var uipresenter = PresenterMgr.Instance.GetPresenter("guidefight");
        var p = uipresenter as GuideFightPresent;
        p.CloseAllView();

        if (BattleManager.Instance.CurrentBattle != null)
        {
            BattleManager.Instance.CurrentBattle.OnDestroy();
            BattleManager.Instance.CurrentBattle = null;
        }
        // The mode is assigned before LoadScene starts the scene change.
        SceneTransition.Mode = GameMode.Dungeon;
        SceneManager.LoadScene("Transition");
        return true;
    }

    public override void Update(float time)
    {
    }
}
