// Stand-in for the game server's lineup, skin, purchase, lottery and gacha answers.
using System;
using System.Collections.Generic;
using System.Text.Json;
using protobuf;

namespace GameServer
{
    /// <summary>
    /// 3001 lineup, 3002 lineup change (hero, tower, dice; owned ones only), 3003 buy a hero/tower/die
    /// (its config cost), 3004 item into a cell, 3005 items back to the default, 3006 skin, 3007 unlock a cell,
    /// 3030 lottery info, 3031 lottery spin (free: a free time, or once per LotteryPeriod; the client has no paid spin),
    /// 13007 gacha (an unowned Gachas row; first_gacha 1 makes it free, else gacha_cost).
    /// The lineup goes back as 3002, currencies as 13002.
    /// </summary>
    public static class ShopHandlers
    {
        public const int LotteryPeriod = 4 * 3600;
        private static readonly Random sRandom = new Random();

        public static void Register(Server server)
        {
            server.Handlers[3001] = r => Lobby.Answer(r, 3001, r.User == null ? null : r.User.Setting);
            server.Handlers[3002] = Change;
            server.Handlers[3003] = Buy;
            server.Handlers[3004] = ChangeItem;
            server.Handlers[3005] = Reset;
            server.Handlers[3006] = ChangeSkin;
            server.Handlers[3007] = Unlock;
            server.Handlers[3030] = r => Lobby.Answer(r, 3030, r.User == null ? null : LotteryInfo(r.User));
            server.Handlers[3031] = Lottery;
            server.Handlers[13007] = Gacha;
        }

        /// <summary>The lottery goods ids (Lottery_goodss), which are also the lineup's items.</summary>
        private static List<int> Goods()
        {
            List<int> ids = new List<int>();
            foreach (JsonElement row in GameConfig.Table("Lottery_goodss"))
                ids.Add(GameConfig.Int(row, "id"));
            if (ids.Count == 0)
                ids.Add(100001);
            return ids;
        }

        private static void SetGoods(User user, List<int> ids)
        {
            user.Setting.goods_list.Clear();
            foreach (int id in ids)
            {
                pbFightGoods goods = new pbFightGoods();
                goods.goods_id = id;
                goods.goods_num = 1;
                user.Setting.goods_list.Add(goods);
            }
        }

        /// <summary>prop_default_count items, taken in turn from the lottery goods.</summary>
        public static void DefaultGoods(User user)
        {
            List<int> goods = Goods(), ids = new List<int>();
            for (int i = 0; i < GameConfig.Const("prop_default_count", 3); i++)
                ids.Add(goods[i % goods.Count]);
            SetGoods(user, ids);
        }

        private static void Change(Request r)
        {
            pbFightSetting ask = r.Read<pbFightSetting>();
            User user = r.User;
            if (user == null)
            {
                Lobby.Fail(r);
                return;
            }
            if (ask.hero.HasValue && !Lobby.Owns(user, ask.hero.Value) || ask.tower.HasValue && !Lobby.Owns(user, ask.tower.Value)
                || ask.dice.HasValue && !Lobby.Owns(user, ask.dice.Value))
            {
                Lobby.Fail(r);
            }
            else
            {
                user.Setting.hero = ask.hero ?? user.Setting.hero;
                user.Setting.tower = ask.tower ?? user.Setting.tower;
                user.Setting.dice = ask.dice ?? user.Setting.dice;
            }
            r.Reply(3002, user.Setting);
        }

        private static void Buy(Request r)
        {
            pbFightSettingBuy ask = r.Read<pbFightSettingBuy>();
            int id = ask.id.GetValueOrDefault();
            string table = id > 200000 && id < 300000 ? "Fight_dices" : id > 300000 && id < 400000 ? "Players" : id > 400000 && id < 500000 ? "Towers" : null;
            int[] cost = table == null ? new int[0] : GameConfig.Ints(GameConfig.Row(table, id), "cost");
            User user = r.User;
            Lobby.Changes changes = user == null ? null : new Lobby.Changes(user);
            if (user == null || cost.Length < 2 || Lobby.Owns(user, id) || !Lobby.Pay(user, cost[0], cost[1], changes))
            {
                Lobby.Fail(r);
                return;
            }
            Lobby.Give(user, id, 1, changes);
            ask.type = ask.type.GetValueOrDefault();
            changes.Send(r);
            r.Reply(3003, ask);
        }

        private static void ChangeItem(Request r)
        {
            pbFightGoodsChange ask = r.Read<pbFightGoodsChange>();
            User user = r.User;
            int cell = ask.cell.GetValueOrDefault();
            if (user == null || cell < 0 || cell >= user.Setting.goods_cell.GetValueOrDefault() || cell > user.Setting.goods_list.Count
                || GameConfig.Row("items", ask.goods_id.GetValueOrDefault()).ValueKind == JsonValueKind.Undefined)
            {
                Lobby.Fail(r);
                return;
            }
            pbFightGoods goods = new pbFightGoods();
            goods.goods_id = ask.goods_id;
            goods.goods_num = 1;
            if (cell == user.Setting.goods_list.Count)
                user.Setting.goods_list.Add(goods);
            else
                user.Setting.goods_list[cell] = goods;
            r.Reply(3002, user.Setting);
            r.Reply(3004);
        }

        private static void Reset(Request r)
        {
            if (r.User == null)
            {
                Lobby.Fail(r);
                return;
            }
            DefaultGoods(r.User);
            r.Reply(3002, r.User.Setting);
            r.Reply(3005);
        }

        /// <summary>The hero's own skin (its Players row, or 0) or one in its skin_list.</summary>
        private static void ChangeSkin(Request r)
        {
            pbHero ask = r.Read<pbHero>();
            pbHero hero = r.User == null ? null : r.User.Setting.hero_list.Find(h => h.hero_id == ask.hero_id);
            int skin = ask.skin.GetValueOrDefault();
            if (hero == null || skin != 0 && !hero.skin_list.Contains(skin) && skin != GameConfig.Int(GameConfig.Row("Players", hero.hero_id.Value), "skin"))
            {
                Lobby.Fail(r);
                return;
            }
            hero.skin = skin;
            r.Reply(3002, r.User.Setting);
            r.Reply(3006);
        }

        /// <summary>One more item cell, up to fight_goods_max, for the goods_cell_cost row of that cell (the last row for later cells).</summary>
        private static void Unlock(Request r)
        {
            User user = r.User;
            List<int[]> costs = GameConfig.Rows(GameConfig.Consts("goods_cell_cost_list", 2, Lobby.Diamond, 100));
            int cells = user == null ? 0 : user.Setting.goods_cell.GetValueOrDefault();
            int[] cost = costs.Count == 0 ? new[] { Lobby.Diamond, 0 } : costs[Math.Min(Math.Max(cells - GameConfig.Const("init_goods_cell", 3), 0), costs.Count - 1)];
            Lobby.Changes changes = user == null ? null : new Lobby.Changes(user);
            if (user == null || cells >= GameConfig.Const("fight_goods_max", 3) || cost.Length < 2 || !Lobby.Pay(user, cost[0], cost[1], changes))
            {
                Lobby.Fail(r);
                return;
            }
            user.Setting.goods_cell = cells + 1;
            changes.Setting = true;
            changes.Send(r);
            r.Reply(3007);
        }

        private static pbLotteryInfo LotteryInfo(User user)
        {
            pbLotteryInfo info = new pbLotteryInfo();
            info.next_time = user.LotteryTime;
            info.free_times = user.LotteryFreeTimes;
            return info;
        }

        /// <summary>
        /// The reels land on prop_default_count random lottery goods, which become the lineup's items; the gold won is a
        /// Lottery row's reward. lottery_times counts the spins up to lottery_special_count.
        /// </summary>
        private static void Lottery(Request r)
        {
            User user = r.User;
            if (user == null)
            {
                Lobby.Fail(r);
                return;
            }
            if (user.LotteryFreeTimes > 0)
                user.LotteryFreeTimes--;
            else if (Server.Now() > user.LotteryTime)
                user.LotteryTime = Server.Now() + LotteryPeriod;
            else
            {
                Lobby.Fail(r);
                return;
            }
            Lobby.Changes changes = new Lobby.Changes(user);
            pbLottery lottery = new pbLottery();
            List<int> goods = Goods();
            for (int i = 0; i < GameConfig.Const("prop_default_count", 3); i++)
                lottery.show_reward.Add(goods[sRandom.Next(goods.Count)]);
            SetGoods(user, lottery.show_reward);
            user.Setting.lottery_times = (user.Setting.lottery_times.GetValueOrDefault() + 1) % Math.Max(GameConfig.Const("lottery_special_count", 10), 1);
            List<JsonElement> rewards = GameConfig.Table("Lottery");
            pbKv gold = Lobby.Kv(Lobby.Gold, rewards.Count == 0 ? 100 : GameConfig.Int(rewards[sRandom.Next(rewards.Count)], "reward", 100));
            lottery.reward = new pbKvs();
            lottery.reward.list.Add(gold);
            Lobby.Give(user, Lobby.Gold, gold.value.Value, changes);
            changes.Setting = true;
            changes.Send(r);
            r.Reply(3030, LotteryInfo(user));
            r.Reply(3031, lottery);
        }

        /// <summary>The answer is the item id as a root int (field 1), the same bytes as pbId32.</summary>
        private static void Gacha(Request r)
        {
            User user = r.User;
            List<JsonElement> pool = new List<JsonElement>();
            int weights = 0;
            if (user != null)
            {
                foreach (JsonElement row in GameConfig.Table("Gachas"))
                {
                    if (Lobby.Owns(user, GameConfig.Int(row, "id")) || GameConfig.Int(row, "lv", 1) > user.Info.lv.GetValueOrDefault())
                        continue;
                    pool.Add(row);
                    weights += Math.Max(GameConfig.Int(row, "weight", 1), 1);
                }
            }
            Lobby.Changes changes = user == null ? null : new Lobby.Changes(user);
            int[] cost = GameConfig.Consts("gacha_cost", Lobby.Gold, 100);
            bool free = user != null && user.Info.first_gacha == 1;
            if (pool.Count == 0 || !free && (cost.Length < 2 || !Lobby.Pay(user, cost[0], cost[1], changes)))
            {
                Lobby.Fail(r);
                return;
            }
            if (free)
            {
                user.Info.first_gacha = 0;
                changes.Delta.first_gacha = 0;
                changes.Profile = true;
            }
            int pick = sRandom.Next(weights), id = 0;
            foreach (JsonElement row in pool)
            {
                id = GameConfig.Int(row, "id");
                pick -= Math.Max(GameConfig.Int(row, "weight", 1), 1);
                if (pick < 0)
                    break;
            }
            Lobby.Give(user, id, 1, changes);
            changes.Send(r);
            pbId32 item = new pbId32();
            item.id = id;
            r.Reply(13007, item);
        }
    }
}
