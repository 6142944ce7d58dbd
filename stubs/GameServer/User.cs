// Stand-in for the game server's player records, kept in memory per platform uid.
using System.Collections.Generic;
using protobuf;

namespace GameServer
{
    public sealed partial class User
    {
        public readonly int Id;
        public readonly string PlatformUid;
        /// <summary>The game link the user is logged in on, or null.</summary>
        public Session Session;
        /// <summary>True until the first login has been answered.</summary>
        public bool IsNew = true;

        public readonly pbUser Info = new pbUser();
        public readonly pbFightSetting Setting = new pbFightSetting();
        public readonly List<pbBagConsumeProp> Props = new List<pbBagConsumeProp>();
        public readonly List<pbMail> Mails = new List<pbMail>();
        public readonly List<pbDungeon> Dungeons = new List<pbDungeon>();
        /// <summary>Tutorial steps done; without 10001 the client plays the tutorial fight first.</summary>
        public readonly List<int> Guides = new List<int>();

        /// <summary>A new player: level 1, some gold, the first hero (300001) with its own skin, tower (400001) and die (200001).</summary>
        public User(int id, string platformUid)
        {
            Id = id;
            PlatformUid = platformUid;
            Info.id = id;
            Info.nickname = "Player" + id;
            Info.diamond = 0;
            Info.gold = 1000;
            Info.lv = 1;
            Info.exp = 0;
            Info.desc = string.Empty;
            Info.first_gacha = 0;
            Info.create_time = Server.Now();
            Setting.hero = 300001;
            Setting.tower = 400001;
            Setting.dice = 200001;
            Setting.goods_cell = 0;
            pbHero hero = new pbHero();
            hero.hero_id = 300001;
            hero.skin = 0;
            hero.skin_list.Add(300001);
            Setting.hero_list.Add(hero);
            Setting.tower_list.Add(400001);
            Setting.dice_list.Add(200001);
            Lobby.NewUser(this);
        }

        /// <summary>Pushes a message to the user's game link, if it has one.</summary>
        public void Push(short id, object message)
        {
            if (Session != null)
                Session.Push(id, message);
        }
    }
}
