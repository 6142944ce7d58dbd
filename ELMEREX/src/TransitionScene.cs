using ELMEREX;
using UnityEngine;

/// <summary>
/// The "Transition" scene's script: as the scene starts, it starts what SceneTransition.Mode
/// names. A dungeon is SceneTransition.id where the loader set it, else the one still to play.
/// </summary>
public class TransitionScene : MonoBehaviour
{
    void Start()
    {
        switch (SceneTransition.Mode)
        {
            case GameMode.Dungeon:
                {
                    FightModel m = PresenterMgr.Instance.GetPresenter<FightPresent>("fight").GetModel();
                    int id = SceneTransition.id;
                    // The id serves one load, so a later load that sets none goes on with the open dungeon.
                    SceneTransition.id = 0;
                    for (int i = 0; id == 0 && i < m.DungeonData.list.Count; i++)
                    {
                        if (m.DungeonData.list[i].status == (int)DungeonStatus.Dungeon_Init)
                        {
                            id = m.DungeonData.list[i].id.GetValueOrDefault();
                        }
                    }
                    m.C2S_StartDungeon(id);
                }
                break;

            case GameMode.Practice:
                {
                    // The same practice as the practice screen's button: 1 for a new player, 2 otherwise.
                    UserModel userModel = PresenterMgr.Instance.GetPresenter<UserPresent>("user").GetModel();
                    BattleManager.battleType = BattleType.Default;
                    PresenterMgr.Instance.GetPresenter<MatchPresent>("match").StartPractice(userModel.GuideData.list.Count == 0 ? 1 : 2);
                }
                break;
        }
    }
}
