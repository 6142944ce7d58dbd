// Rules of the game link (TinyNet against the stand-in server): the heartbeat keeps it, silence
// past the timeout drops it, and a refused request comes back as the error table's tip.
using System.Reflection;
using GameServer;
using TinyNet;
using Xunit;

namespace ELMEREX.Tests
{
    [Collection("rules")]
    public class RulesNetTests
    {
        readonly RulesGame Game;

        public RulesNetTests(RulesGame game)
        {
            Game = game;
        }

        [Fact]
        public void ARefusedRequestShowsTheErrorCodesTip()
        {
            TipsPresent tips = GameBoot.P<TipsPresent>("tips");
            tips.Param = null;
            // The server refuses a name with '*' with error 1.
            RulesGame.User.C2S_UserChangeName("bad*name");
            Assert.True(NetLoading.isOpen);
            Game.Boot.RunUntil(() => tips.Param != null, "the error tip");
            Assert.Equal(Data.Error_codes[1].error_desc, tips.Param.Key);
            // What TipsView puts on screen: the key itself when DirectShow, else its language text.
            string shown = tips.Param.DirectShow ? tips.Param.Key : Data.GetLanguageValue(tips.Param.Key);
            Assert.False(string.IsNullOrEmpty(shown));
            Assert.False(Data.Languages.ContainsKey(shown), "the tip shows the language key '" + shown + "' as its text");
            Assert.False(NetLoading.isOpen);
            Assert.NotEqual("bad*name", RulesGame.User.GetUserName());
        }
    }

    /// <summary>On a boot of its own, since it breaks the link.</summary>
    public class RulesHeartbeatTests
    {
        [Fact]
        public void HeartbeatsKeepTheGameLinkAndTheirSilenceDropsIt()
        {
            using (GameBoot boot = new GameBoot().LogIn("heart"))
            {
                NetClient client = GameNetManager.GetClient(ClientType.Game);
                HeartbeatMgr heart = (HeartbeatMgr)typeof(NetClient).GetField("_heartMgr", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(client);
                heart.SendFrequency = 0.2f;
                heart.Timeout = 1f;
                int beats = 0;
                Handler answer = boot.Server.Handlers[9006];
                boot.Server.Handlers[9006] = r => { beats++; answer(r); };
                boot.RunFor(2);
                Assert.True(beats >= 5, beats + " heartbeats in 2 s");
                Assert.True(client.isConnected && !client.isTcpClose);

                boot.Server.Handlers[9006] = r => beats++;
                boot.RunUntil(() => client.isTcpClose, "the heartbeat timeout", 5);
                Assert.False(client.isConnected);
            }
        }
    }
}
