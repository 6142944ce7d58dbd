// Jobs: the tutorial; practice and the campaign; watching a running fight.
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace ELMEREX.Tests
{
    public class GuidePracticeWatchTests
    {
        private static FightModel Fight
        {
            get { return GameBoot.P<FightPresent>("fight").GetModel(); }
        }

        [Fact]
        public void PracticeStartsAFightAgainstBots()
        {
            using (GameBoot boot = new GameBoot().LogIn().InLobby())
            {
                boot.Click("Pve");
                boot.Click("1");
                Assert.Equal("Knock out the rival", boot.TextOn("TargetDes"));
                boot.Click("BackBtn");
                boot.Click("PracticeBtn");
                boot.RunUntil(() => Fight.RubikCube != null, "the practice fight");
                Assert.Equal(4, Fight.RubikCube.battle_type);
                Assert.Equal(3, Fight.RubikCube.role_list.Count);
                Assert.Single(Fight.RubikCube.role_list, r => r.user_id == boot.User.Id);
            }
        }

        [Fact]
        public void RunningFightIsWatchedFromTheBoard()
        {
            using (GameBoot boot = new GameBoot().LogIn().InLobby())
            {
                User star = boot.ServerUser("star");
                // The board lists fights past loading; star is offline, so loading ends at its timeout.
                int timeout = GameServer.Fight.LoadingTimeout;
                GameServer.Fight.LoadingTimeout = 100;
                try
                {
                    lock (boot.Server.Sync)
                        GameServer.Fight.Start(boot.Server, new[] { star }, 2, null, 2);
                    boot.RunFor(0.5);
                }
                finally
                {
                    GameServer.Fight.LoadingTimeout = timeout;
                }
                // The board in the lobby's scene: a tap on it reaches its handler through physics, a stand-in.
                MainScene.Instance.kanbanObj.GetComponent<SceneObjectClick>().OnClick(null);
                Assert.Equal(star.Info.nickname, boot.TextOn("Nickname"));
                BulletinBoadrdModel board = GameBoot.M<BulletinBoadrdModel>("bulletinboard");
                protobuf.pbFightBoardList shown = board.BoardData;
                boot.Click("RefreshBt");
                boot.RunUntil(() => board.BoardData != shown, "the board again");
                boot.Click("WatchBt");
                boot.RunUntil(() => Fight.RubikCube != null, "the watched fight");
                Assert.Equal(BattleType.Observer, BattleManager.battleType);
                Assert.Contains(Fight.RubikCube.role_list, r => r.user_id == star.Id);
                System.Console.WriteLine(TouchScreen.Screen());
            }
        }
    }
}
