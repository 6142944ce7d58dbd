// Stand-in for the game server's lobby, social and economy answers: registration and shared helpers.
using System;
using System.Collections.Generic;
using System.Text.Json;
using protobuf;

namespace GameServer
{
    /// <summary>
    /// Item ids as the client reads them: 1 diamond, 2 gold, 5 season ticket, 2xxxxx dice,
    /// 3xxxxx heroes (or hero skins), 4xxxxx towers, 5xxxxx consumables.
    /// </summary>
    public static class Lobby
    {
        public const int Diamond = 1, Gold = 2, Exp = 3, Ticket = 5;
        /// <summary>pbError codes: 1 a failed request (tip), 2001 dropped silently by the client, 2002 a room error, 2004 the fight is gone.</summary>
        public const int ErrFail = 1, ErrQuiet = 2001, ErrRoom = 2002, ErrNoFight = 2004;

        public static void Register(Server server)
        {
            SeasonHandlers.Register(server);
            MailHandlers.Register(server);
            TaskHandlers.Register(server);
            SocialHandlers.Register(server);
            ShopHandlers.Register(server);
            ProfileHandlers.Register(server);
        }

        /// <summary>What a new player starts with beside User's own defaults: open item cells, default items, tasks, tickets and a few mails.</summary>
        public static void NewUser(User user)
        {
            user.Setting.goods_cell = GameConfig.Const("init_goods_cell", 3);
            ShopHandlers.DefaultGoods(user);
            TaskHandlers.NewTasks(user);
            user.Season.score = 0;
            user.Season.max_score = 0;
            user.Season.fight_count = 0;
            user.Season.win_count = 0;
            user.Season.ticket = GameConfig.Int(SeasonHandlers.Level(0), "season_init_ticket");
            MailHandlers.Add(user, "Welcome", "Welcome to the game!");
            MailHandlers.Add(user, "Starter gift", "A little gold, diamonds and a consumable to begin with.", Gold, 500, Diamond, 50, 500001, 2);
            MailHandlers.Add(user, "Season tickets", "Tickets for the season shop.", Ticket, 5);
        }

        /// <summary>Answers a refused request with a 9001 error.</summary>
        public static void Fail(Request r, int code = ErrFail)
        {
            pbError error = new pbError();
            error.error_code = code;
            r.Reply(9001, error);
            r.Server.Log("refused " + r.Id + " (error " + code + ")");
        }

        /// <summary>Answers with the message, or a 9001 error when the link has no user.</summary>
        public static void Answer(Request r, short id, object message)
        {
            if (r.User == null)
                Fail(r);
            else
                r.Reply(id, message);
        }

        public static pbKv Kv(int key, int value)
        {
            pbKv kv = new pbKv();
            kv.key = key;
            kv.value = value;
            return kv;
        }

        public static int NextDay()
        {
            return (int)(DateTimeOffset.UtcNow.Date.AddDays(1) - DateTimeOffset.UnixEpoch).TotalSeconds;
        }

        public static int Today()
        {
            return NextDay() - 86400;
        }

        /// <summary>Takes amount of a currency if the user has it.</summary>
        public static bool Pay(User user, int item, int amount, Changes changes)
        {
            if (amount <= 0)
                return true;
            switch (item)
            {
                case Diamond:
                    if (user.Info.diamond.GetValueOrDefault() < amount)
                        return false;
                    user.Info.diamond -= amount;
                    changes.Currency();
                    return true;
                case Gold:
                    if (user.Info.gold.GetValueOrDefault() < (ulong)amount)
                        return false;
                    user.Info.gold -= (ulong)amount;
                    changes.Currency();
                    return true;
                case Ticket:
                    if (user.Season.ticket.GetValueOrDefault() < amount)
                        return false;
                    user.Season.ticket -= amount;
                    changes.Season = true;
                    return true;
            }
            return false;
        }

        /// <summary>Adds num of item id to the user (a hero comes with its own skin); ids the stand-in doesn't keep are ignored.</summary>
        public static void Give(User user, int id, int num, Changes changes)
        {
            pbFightSetting setting = user.Setting;
            if (id == Diamond)
            {
                user.Info.diamond = user.Info.diamond.GetValueOrDefault() + num;
                changes.Currency();
            }
            else if (id == Gold)
            {
                user.Info.gold = user.Info.gold.GetValueOrDefault() + (ulong)num;
                changes.Currency();
            }
            else if (id == Ticket)
            {
                user.Season.ticket = user.Season.ticket.GetValueOrDefault() + num;
                changes.Season = true;
            }
            else if (id > 200000 && id < 300000 && !setting.dice_list.Contains(id))
            {
                setting.dice_list.Add(id);
                changes.Setting = true;
            }
            else if (id > 300000 && id < 400000 && GameConfig.Row("Players", id).ValueKind != JsonValueKind.Undefined)
            {
                if (setting.hero_list.Find(h => h.hero_id == id) == null)
                {
                    pbHero hero = new pbHero();
                    hero.hero_id = id;
                    hero.skin = 0;
                    hero.skin_list.Add(GameConfig.Int(GameConfig.Row("Players", id), "skin"));
                    setting.hero_list.Add(hero);
                    changes.Setting = true;
                }
            }
            else if (id > 300000 && id < 400000)
            {
                pbHero hero = setting.hero_list.Find(h => h.hero_id == GameConfig.Int(GameConfig.Row("Player_skins", id), "hero_id"));
                if (hero != null && !hero.skin_list.Contains(id))
                {
                    hero.skin_list.Add(id);
                    changes.Setting = true;
                }
            }
            else if (id > 400000 && id < 500000 && !setting.tower_list.Contains(id))
            {
                setting.tower_list.Add(id);
                changes.Setting = true;
            }
            else if (id > 500000 && id < 600000)
            {
                pbBagConsumeProp prop = user.Props.Find(p => p.id == id);
                if (prop == null)
                {
                    prop = new pbBagConsumeProp();
                    prop.id = id;
                    prop.num = 0;
                    user.Props.Add(prop);
                }
                prop.num += num;
                if (!changes.Props.Contains(prop))
                    changes.Props.Add(prop);
            }
        }

        public static bool Owns(User user, int id)
        {
            pbFightSetting setting = user.Setting;
            return setting.dice_list.Contains(id) || setting.tower_list.Contains(id) || setting.hero_list.Find(h => h.hero_id == id) != null;
        }

        /// <summary>
        /// What a request changed for its user; Send adds the matching pushes to the answer:
        /// 13002 (profile delta), 3002 (lineup and owned lists), 3022 (consumables), 2520 (season, tickets).
        /// They go before the request's own answer, whose client handler often refreshes a view: an exception
        /// there drops the rest of the packet.
        /// </summary>
        public sealed class Changes
        {
            public readonly User User;
            public readonly pbUser Delta = new pbUser();
            public bool Profile, Setting, Season;
            public readonly List<pbBagConsumeProp> Props = new List<pbBagConsumeProp>();

            public Changes(User user)
            {
                User = user;
                Delta.id = user.Id;
            }

            public void Currency()
            {
                Delta.gold = User.Info.gold;
                Delta.diamond = User.Info.diamond;
                Profile = true;
            }

            public void Send(Request r)
            {
                Delta.nickname = User.Info.nickname;
                if (Profile)
                    r.Reply(13002, Delta);
                if (Setting)
                    r.Reply(3002, User.Setting);
                if (Props.Count > 0)
                {
                    pbBagConsumePropdata data = new pbBagConsumePropdata();
                    data.list.AddRange(Props);
                    r.Reply(3022, data);
                }
                if (Season)
                    r.Reply(2520, SeasonHandlers.Info(r.Server, User));
            }
        }
    }
}
