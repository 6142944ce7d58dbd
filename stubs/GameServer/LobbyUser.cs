// Stand-in for the game server's player records: the lobby, social and economy part of a user.
using System.Collections.Generic;
using protobuf;

namespace GameServer
{
    public sealed partial class User
    {
        public readonly List<pbTask> Tasks = new List<pbTask>();
        public int TasksRead;
        /// <summary>Score, counts, claimed season rewards and tickets; id, stage, left_time and my_rank are filled per answer.</summary>
        public readonly pbFightSeasonInfo Season = new pbFightSeasonInfo();
        public int DailyRewardTime;
        /// <summary>Season shop goods bought, by shop id.</summary>
        public readonly Dictionary<int, int> ShopBought = new Dictionary<int, int>();
        /// <summary>Users this one follows: id to the time of the follow.</summary>
        public readonly Dictionary<int, int> Follows = new Dictionary<int, int>();
        /// <summary>Chat messages not fetched yet, one entry per sender.</summary>
        public readonly List<pbChat> Inbox = new List<pbChat>();
        public readonly List<int> ChatBans = new List<int>();
        public int ChatConf;
        public int LotteryTime;
        /// <summary>PvE levels whose first-clear award was taken.</summary>
        public readonly List<int> PveAwarded = new List<int>();
        public int LotteryFreeTimes;
        public int NextMailId = 1;

        public bool Online { get { return Session != null && Session.IsOpen; } }
    }
}
