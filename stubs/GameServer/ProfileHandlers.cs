// Stand-in for the game server's profile answers: rename, description, user card and guide saves.
using System.Linq;
using protobuf;

namespace GameServer
{
    /// <summary>
    /// 13004 rename (first one free, then change_name_cost), 13005 description, 13006 user card,
    /// 13021 guide step saved, 13022 guide begun. The new name or description goes out as a 13002 delta first.
    /// </summary>
    public static class ProfileHandlers
    {
        public static void Register(Server server)
        {
            server.Handlers[13004] = Rename;
            server.Handlers[13005] = Describe;
            server.Handlers[13006] = Card;
            server.Handlers[13021] = SaveGuide;
            server.Handlers[13022] = r => r.Reply(13022);
        }

        /// <summary>Wins per 10000 fights, as the client divides by 100 for a percentage.</summary>
        public static int WinRate(User user)
        {
            int fights = user.Season.fight_count.GetValueOrDefault();
            return fights == 0 ? 0 : user.Season.win_count.GetValueOrDefault() * 10000 / fights;
        }

        /// <summary>The length the client measures: characters above 127 count twice.</summary>
        private static int TextLength(string text)
        {
            int length = 0;
            foreach (char c in text)
                length += c > 127 ? 2 : 1;
            return length;
        }

        private static void Rename(Request r)
        {
            string name = r.Read<pbIdString>().id;
            User user = r.User;
            long number;
            if (user == null || string.IsNullOrEmpty(name) || name.Contains("*") || name.Contains(" ") || name.Contains("\u3000")
                || long.TryParse(name, out number) || TextLength(name) > GameConfig.Const("info_name_max", 12)
                || r.Server.UsersById.Values.Any(u => u.Info.nickname == name))
            {
                Lobby.Fail(r);
                return;
            }
            Lobby.Changes changes = new Lobby.Changes(user);
            int[] cost = GameConfig.Consts("change_name_cost", Lobby.Gold, 50);
            if (user.Info.change_nickname_times.GetValueOrDefault() > 0 && !Lobby.Pay(user, cost[0], cost[1], changes))
            {
                Lobby.Fail(r);
                return;
            }
            user.Info.nickname = name;
            user.Info.change_nickname_times = user.Info.change_nickname_times.GetValueOrDefault() + 1;
            changes.Delta.change_nickname_times = user.Info.change_nickname_times;
            changes.Profile = true;
            changes.Send(r);
            r.Reply(13004);
        }

        private static void Describe(Request r)
        {
            string desc = r.Read<pbIdString>().id ?? string.Empty;
            if (r.User == null || TextLength(desc) > GameConfig.Const("info_des_max", 60))
            {
                Lobby.Fail(r);
                return;
            }
            r.User.Info.desc = desc;
            Lobby.Changes changes = new Lobby.Changes(r.User);
            changes.Delta.desc = desc;
            changes.Profile = true;
            changes.Send(r);
            r.Reply(13005);
        }

        private static void Card(Request r)
        {
            User other = r.Server.FindUser(r.Read<pbSearchUser>().user_id);
            if (other == null)
            {
                Lobby.Fail(r);
                return;
            }
            pbUserCard card = new pbUserCard();
            card.id = other.Id;
            card.nickname = other.Info.nickname;
            card.lv = other.Info.lv;
            card.desc = other.Info.desc;
            card.player_id = other.Setting.hero;
            card.tower_id = other.Setting.tower;
            card.dice = other.Setting.dice;
            card.ticket = other.Season.ticket;
            card.season_score = other.Season.score;
            pbFightSeasonInfo season = SeasonHandlers.Info(r.Server, other);
            card.season_rank = season.my_rank;
            card.season_id = season.id;
            card.win_rate = WinRate(other);
            card.fans_count = 0;
            foreach (User user in r.Server.UsersById.Values)
                if (user.Follows.ContainsKey(other.Id))
                    card.fans_count++;
            card.online_state = other.Online ? 1 : 0;
            Fight fight = SocialHandlers.Playing(other);
            card.battle_state = fight != null ? 2 : 0;
            if (fight != null)
            {
                card.battle_type = fight.BattleType;
                card.battle_sub_type = fight.Cube.sub_battle_type;
                card.fight_id = fight.Id;
            }
            card.relation = r.User == null ? 0 : SocialHandlers.Relation(r.User, other);
            r.Reply(13006, card);
        }

        private static void SaveGuide(Request r)
        {
            pbId32 step = r.Read<pbId32>();
            if (r.User == null)
            {
                Lobby.Fail(r);
                return;
            }
            if (!r.User.Guides.Contains(step.id.GetValueOrDefault()))
                r.User.Guides.Add(step.id.GetValueOrDefault());
            r.Reply(13021, step);
        }
    }
}
