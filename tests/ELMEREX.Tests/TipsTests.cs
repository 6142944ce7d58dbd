// Job: tips (the reward pop-ups are checked with the mail and season jobs that raise them).
using GameServer;
using Xunit;

namespace ELMEREX.Tests
{
    public class TipsTests
    {
        [Fact]
        public void LostLinkAsksToReconnectAndAStaleSessionReturnsToLogin()
        {
            using (GameBoot boot = new GameBoot().LogIn())
            {
                int port = boot.Server.GamePort;
                boot.Server.Stop();
                TipsPresent tips = GameBoot.P<TipsPresent>("tips");
                boot.RunUntil(() => tips.Param != null && tips.Param.Key == "net_tips_7", "the reconnect dialog", 25);
                Assert.Equal(TipsType.DialogWithConfirm, tips.Param.Type);
                // A server that has restarted and forgotten the session.
                Server restarted = Server.Start(new ServerOptions { HttpPort = 0, GatewayPort = 0, GamePort = port, FightPort = 0, Log = false });
                try
                {
                    tips.Param.OnClickAction(0);
                    boot.RunUntil(() => GameBoot.P<UserPresent>("user").GetUserId() == 0, "the way back to login", 10);
                    boot.RunUntil(() => GameBoot.GameLinkUp, "the game link for the next login", 10);
                }
                finally
                {
                    restarted.Stop();
                }
            }
        }
    }
}
