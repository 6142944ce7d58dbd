// Stand-in for the game server's season and season shop answers.
using System;
using System.Collections.Generic;
using System.Text.Json;
using protobuf;

namespace GameServer
{
    /// <summary>
    /// 2520 season info, 2521 ranking, 2522 season reward, 2524 daily reward info, 2525 daily reward;
    /// 5001 season shop, 5002 buy (paid in season tickets).
    /// The season and its stage come from the Fight_seasons rows, levels from Fight_levels, goods from Fight_shops.
    /// </summary>
    public static class SeasonHandlers
    {
        public const int RankPage = 20;

        public static void Register(Server server)
        {
            server.Handlers[2520] = r => Lobby.Answer(r, 2520, Info(r.Server, r.User));
            server.Handlers[2521] = Ranking;
            server.Handlers[2522] = Reward;
            server.Handlers[2524] = r => Lobby.Answer(r, 2524, Daily(r.User));
            server.Handlers[2525] = GetDaily;
            server.Handlers[5001] = r => Lobby.Answer(r, 5001, Shop(r.Server, r.User));
            server.Handlers[5002] = Buy;
        }

        /// <summary>The Fight_levels row whose [min, max] condition holds the score (else the last row).</summary>
        public static JsonElement Level(int score)
        {
            JsonElement level = default(JsonElement);
            foreach (JsonElement row in GameConfig.Table("Fight_levels"))
            {
                level = row;
                int[] range = GameConfig.Ints(row, "condition");
                if (range.Length > 1 && score >= range[0] && score <= range[1])
                    break;
            }
            return level;
        }

        /// <summary>The user's season record with the current season's id, stage (0 closed, 1 prepare, 2 on, 3 result), seconds to the next stage and rank.</summary>
        public static pbFightSeasonInfo Info(Server server, User user)
        {
            pbFightSeasonInfo info = ProtoBuf.Serializer.DeepClone(user.Season);
            info.id = 1;
            info.stage = 2;
            info.left_time = 7 * 86400;
            int now = Server.Now();
            foreach (JsonElement row in GameConfig.Table("Fight_seasons"))
            {
                int[] times = { Time(row, "prepare_time"), Time(row, "start_time"), Time(row, "result_time"), Time(row, "close_time") };
                info.id = GameConfig.Int(row, "id");
                int stage = 0;
                while (stage < times.Length && now >= times[stage])
                    stage++;
                info.stage = stage == times.Length ? 0 : stage;
                info.left_time = stage == times.Length ? 0 : times[stage] - now;
                if (stage < times.Length)
                    break;
            }
            info.my_rank = Ranked(server, 1).IndexOf(user) + 1;
            return info;
        }

        private static int Time(JsonElement row, string name)
        {
            int[] t = GameConfig.Ints(row, name);
            if (t.Length < 3)
                return 0;
            DateTimeOffset time = new DateTimeOffset(t[0], t[1], t[2], t.Length > 3 ? t[3] : 0, t.Length > 4 ? t[4] : 0, 0, TimeSpan.Zero);
            return (int)time.ToUnixTimeSeconds();
        }

        /// <summary>Type 1 ranks by season score, type 2 by season tickets; the value ranked by.</summary>
        private static int Value(User user, int type)
        {
            return type == 2 ? user.Season.ticket.GetValueOrDefault() : user.Season.score.GetValueOrDefault();
        }

        private static List<User> Ranked(Server server, int type)
        {
            List<User> users = new List<User>(server.UsersById.Values);
            users.Sort((a, b) => Value(b, type).CompareTo(Value(a, type)));
            return users;
        }

        private static void Ranking(Request r)
        {
            pbFightSeasonRank ask = r.Read<pbFightSeasonRank>();
            List<User> users = Ranked(r.Server, ask.type.GetValueOrDefault());
            int page = Math.Max(ask.page.GetValueOrDefault(), 1);
            pbFightSeasonRank rank = new pbFightSeasonRank();
            rank.type = ask.type;
            rank.page = page;
            rank.max_page = Math.Max((users.Count + RankPage - 1) / RankPage, 1);
            rank.my_rank = users.IndexOf(r.User) + 1;
            for (int i = (page - 1) * RankPage; i < Math.Min(page * RankPage, users.Count); i++)
            {
                User user = users[i];
                pbFightSeasonUser entry = new pbFightSeasonUser();
                entry.id = user.Id;
                entry.name = user.Info.nickname;
                entry.region = string.Empty;
                entry.value = Value(user, ask.type.GetValueOrDefault());
                entry.score = user.Season.score;
                entry.win_rate = ProfileHandlers.WinRate(user);
                entry.player_id = user.Setting.hero;
                entry.tower_id = user.Setting.tower;
                entry.dice = user.Setting.dice;
                entry.lv = user.Info.lv;
                rank.user_list.Add(entry);
            }
            r.Reply(2521, rank);
        }

        /// <summary>A Fight_levels reward, once per level reached (by max score).</summary>
        private static void Reward(Request r)
        {
            int? id = r.Read<pbFightSeasonGetReward>().id;
            JsonElement row = GameConfig.Row("Fight_levels", id.GetValueOrDefault());
            int[] range = GameConfig.Ints(row, "condition");
            if (r.User == null || range.Length < 1 || r.User.Season.max_score.GetValueOrDefault() < range[0] || r.User.Season.recv_list.Contains(id.Value))
            {
                Lobby.Fail(r);
                return;
            }
            r.User.Season.recv_list.Add(id.Value);
            pbFightSeasonGetReward reply = new pbFightSeasonGetReward();
            reply.id = id;
            r.Reply(2522, reply);
        }

        /// <summary>The daily reward of the user's level (season_daily_task_reward), claimable once a day.</summary>
        private static pbSeasonDailyReward Daily(User user)
        {
            pbSeasonDailyReward daily = new pbSeasonDailyReward();
            daily.is_reward = user.DailyRewardTime >= Lobby.Today() ? 0 : 1;
            daily.next_time = Lobby.NextDay();
            string rewards = GameConfig.Str(Level(user.Season.score.GetValueOrDefault()), "season_daily_task_reward");
            if (!string.IsNullOrEmpty(rewards))
            {
                foreach (JsonElement pair in JsonDocument.Parse(rewards).RootElement.EnumerateArray())
                    daily.rewards.Add(Lobby.Kv(pair[0].GetInt32(), pair[1].GetInt32()));
            }
            return daily;
        }

        private static void GetDaily(Request r)
        {
            pbSeasonDailyReward daily = r.User == null ? null : Daily(r.User);
            if (daily == null || daily.is_reward != 1)
            {
                Lobby.Fail(r);
                return;
            }
            Lobby.Changes changes = new Lobby.Changes(r.User);
            foreach (pbKv kv in daily.rewards)
                Lobby.Give(r.User, kv.key.GetValueOrDefault(), kv.value.GetValueOrDefault(), changes);
            r.User.DailyRewardTime = Server.Now();
            changes.Season = true;
            changes.Send(r);
            r.Reply(2525);
        }

        /// <summary>Every Fight_shops row, with the stock left (max_num, over all users) and the user's own purchases left (single_times).</summary>
        private static pbFightShopInfo Shop(Server server, User user)
        {
            pbFightShopInfo shop = new pbFightShopInfo();
            foreach (JsonElement row in GameConfig.Table("Fight_shops"))
            {
                int id = GameConfig.Int(row, "id");
                pbFightShopGoods goods = new pbFightShopGoods();
                goods.id = id;
                int max = GameConfig.Int(row, "max_num"), single = GameConfig.Int(row, "single_times");
                if (max > 0)
                    goods.left_num = Math.Max(max - Sold(server, id), 0);
                if (single > 0)
                    goods.single_left_num = Math.Max(single - Bought(user, id), 0);
                goods.discount = 0;
                shop.goods_list.Add(goods);
            }
            return shop;
        }

        private static int Bought(User user, int id)
        {
            int count;
            return user.ShopBought.TryGetValue(id, out count) ? count : 0;
        }

        private static int Sold(Server server, int id)
        {
            int sold = 0;
            foreach (User user in server.UsersById.Values)
                sold += Bought(user, id);
            return sold;
        }

        private static void Buy(Request r)
        {
            int? id = r.Read<pbFightShopBuy>().id;
            JsonElement row = GameConfig.Row("Fight_shops", id.GetValueOrDefault());
            int[] item = GameConfig.Ints(row, "item"), price = GameConfig.Ints(row, "price");
            User user = r.User;
            int max = GameConfig.Int(row, "max_num"), single = GameConfig.Int(row, "single_times");
            if (user == null || item.Length < 2 || price.Length < 2
                || max > 0 && Sold(r.Server, id.Value) >= max || single > 0 && Bought(user, id.Value) >= single
                || GameConfig.Int(Level(user.Season.max_score.GetValueOrDefault()), "id") < GameConfig.Int(row, "level_id"))
            {
                Lobby.Fail(r);
                return;
            }
            Lobby.Changes changes = new Lobby.Changes(user);
            if (!Lobby.Pay(user, Lobby.Ticket, price[1], changes))
            {
                Lobby.Fail(r);
                return;
            }
            user.ShopBought[id.Value] = Bought(user, id.Value) + 1;
            Lobby.Give(user, item[0], item[1], changes);
            pbFightShopBuy reply = new pbFightShopBuy();
            reply.id = id;
            changes.Send(r);
            r.Reply(5002, reply);
        }
    }
}
