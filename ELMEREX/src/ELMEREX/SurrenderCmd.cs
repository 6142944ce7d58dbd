/*
 * Surrender command. Execute sends the command id with the user id. ExecuteLocal builds the same
 * message with the local player's NetViewId and passes it straight to HandleUpdateData, with no
 * network. HandleUpdateData sets the surrendering player's hp to 0. It then either plays a
 * fail-and-hide sequence for a remote player or tells the battle to wait for its finish.
 */
namespace ELMEREX
{
    using System.Collections.Generic;
    using DG.Tweening;
    using protobuf;
    using TinyNet;
    using UnityEngine;
    using XLua;

    public class SurrenderCmd : FightCommand
    {
        public SurrenderCmd(int id) : base(id)
        {
        }

        public override bool CanExecute()
        {
            return base.CanExecute();
        }

        public override void SetParam(params object[] objs)
        {
            base.SetParam(objs);
        }

        public override void Execute()
        {
            //把包发出去 


            var writer = GameNetManager.BeginSend(FightModel.RubikAction, ClientType.Fight, PackageType.RC4);
            pbFightCmd info = new pbFightCmd();

            info.act = cid;

            info.user_id = (PresenterMgr.Instance.GetPresenter<UserPresent>("user")).GetUserId();

            ProtoBuf.Serializer.Serialize(writer.BaseStream, info);
            GameNetManager.EndSend(ClientType.Fight);
        }

        public override void HandleUpdateData(pbRubikCube data)
        {
            BattleBase battle = BattleManager.Instance.CurrentBattle;
            // Replies that arrive with no current battle are ignored.
            if (battle == null)
            {
                return;
            }

            // A missing user id reads as 0 and matches only a player whose NetViewId is 0.
            int userId = data.fight_cmd.user_id.GetValueOrDefault();
            List<Player> players = battle.GetAllPlayers();
            for (int i = 0; i < players.Count; i++)
            {
                if (players[i].NetViewId == userId)
                {
                    players[i].RoleData.hp = 0;
                    // A remote player shows the fail state and is hidden 1.5 seconds later; the
                    // battle moves to its finish at once if at most one player is alive. A local
                    // surrender always moves the battle to its finish.
                    if (!players[i].IsLocal)
                    {
                        var q = DOTween.Sequence();
                        q.AppendCallback(players[i].ShowFailed)
                            .AppendInterval(1.5f)
                            .AppendCallback(players[i].HidePlayer);
                        //结束不在等待服务器
                        if (battle.GetPlayerAlive() <= 1)
                        {
                            BattleManager.Instance.CurrentBattle.WaitForFinish();
                        }
                    }
                    else
                    {
                        BattleManager.Instance.CurrentBattle.WaitForFinish();
                    }

                    // Only the first player with a matching id is handled.
                    break;
                }
            }
        }

        public override void ExecuteLocal()
        {
            pbFightCmd info = new pbFightCmd();
            info.act = cid;
            // Players of a local battle are numbered by the battle, not by account.
            info.user_id = BattleManager.Instance.CurrentBattle.LocalPlayer.NetViewId;
            // Wrapping the command in a cube gives HandleUpdateData the same shape as a server
            // reply.
            pbRubikCube cube = new pbRubikCube();
            cube.fight_cmd = info;
            HandleUpdateData(cube);
        }
    }
}
