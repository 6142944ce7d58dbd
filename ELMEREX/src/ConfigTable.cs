/*
 * Holds the game's configuration tables as lists of row objects on a Unity ScriptableObject. An
 * instance gets its data either from Load, which reads one JSON file per table from the folder
 * GetTablePath picks for the running platform, or ready-made from an asset bundle through
 * LoadConfig. Every JSON read ends in JsonReader.ReadJsonTable, either directly or through the
 * ReadJsonTable wrapper, and ReadCSVTable likewise forwards to CsvReader. The single-row tables
 * constant and guideInit keep only the first parsed row, and races is re-sorted after each load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ConfigTable : ScriptableObject
{
    /// <summary>
    /// Single settings row: Load keeps only row 0 of constant.json here.
    /// </summary>
    public config_constant constant;

    public List<config_sound> Sounds;
    public List<config_skill> skills;
    public List<config_random_names> RandomNames;
    public List<config_view> Views;
    public List<config_player> Players;
    public List<config_maiden> Maidens;
    public List<config_consume_prop> Consume_props;
    public List<config_lottery_goods> Lottery_goodss;
    public List<config_player_skin> Player_skins;
    public List<config_buff> Buffs;
    public List<config_guide_location> Guide_locations;
    public List<config_gacha> Gachas;
    public List<config_fight_board> Fight_boards;
    public List<config_fight_rule> Fight_rules;
    public List<config_unlock> Unlocks;
    public List<config_fight_shop> Fight_shops;
    public List<config_fight_level> Fight_levels;
    public List<config_level_set_info> Level_set_infos;
    public List<config_emoji> Emojis;
    public List<config_task> Tasks;
    public List<config_fight_season> Fight_seasons;
    public List<config_fight_reward> Fight_rewards;
    public List<config_item> Items;
    public List<config_fight_dice> Fight_dices;
    public List<config_event_prop> Event_props;
    public List<config_event_group_round> Event_group_rounds;
    public List<config_event_group> Event_groups;
    public List<config_event_effect> Event_effects;
    public List<config_event> Events;
    public List<config_tower> Towers;
    public List<config_user_lv> User_lvs;
    public List<config_theme> Themes;
    public List<config_error_code> Error_codes;
    /// <summary>
    /// Rows of prop.json as config_prop. This is not the same table as Items, which holds item.json
    /// rows and differs from this name only by case.
    /// </summary>
    public List<config_prop> items;
    /// <summary>
    /// Load leaves this in ascending order of each row's sort value.
    /// </summary>
    public List<config_race> races;
    public List<config_level_init> levelInit;
    /// <summary>
    /// Only row 0 of fightinit.json, assigned by Load.
    /// </summary>
    public config_fightinit guideInit;
    public List<config_fightstep> guidesteps;
    public List<config_new_player_guide> NewPlayerGuides;
    public List<config_active_skill> ActiveSkills;
    public List<config_skill_buff> Skill_Buffers;
    /// <summary>
    /// Load fills this from the same buff.json as Buffs, as a separate list.
    /// </summary>
    public List<config_buff> Buffers;
    public List<config_passive_skill> PassiveSkills;
    public List<config_dungeon> Dungeons;
    public List<config_lottery> Lottery;

    /// <summary>
    /// Picks the table folder, which always ends in a slash. On consoles and the Windows player it
    /// is JsonTable under streamingAssetsPath. On every other platform, the editor included, it is
    /// JsonTable under dataPath. Path.Combine in Load then appends the file name.
    /// </summary>
    public static string GetTablePath()
    {
        if (Application.isConsolePlatform)
        {
            return Application.streamingAssetsPath + "/JsonTable/";
        }
        else
        {
            if (Application.platform == RuntimePlatform.WindowsPlayer)
            {
                return Application.streamingAssetsPath + "/JsonTable/";
            }
            return Application.dataPath + "/JsonTable/";
        }
    }

    /// <summary>
    /// Overwrites each assigned field with a newly read table and rebuilds the full path from
    /// GetTablePath for every file. The reads don't depend on each other here. If one throws, the
    /// fields after it keep their previous values.
    /// </summary>
    public void Load()
    {
        Consume_props = ConfigTable.ReadJsonTable<config_consume_prop>(Path.Combine(GetTablePath(), "consume_prop.json"));
        Lottery = ConfigTable.ReadJsonTable<config_lottery>(Path.Combine(GetTablePath(), "lottery.json"));
        Lottery_goodss = ConfigTable.ReadJsonTable<config_lottery_goods>(Path.Combine(GetTablePath(), "lottery_goods.json"));
        Buffs = ConfigTable.ReadJsonTable<config_buff>(Path.Combine(GetTablePath(), "buff.json"));
        Player_skins = ConfigTable.ReadJsonTable<config_player_skin>(Path.Combine(GetTablePath(), "player_skin.json"));
        // Indexing [0] throws ArgumentOutOfRangeException if constant.json yields no rows, which
        // stops Load before any later table is read.
        constant = ConfigTable.ReadJsonTable<config_constant>(Path.Combine(GetTablePath(), "constant.json"))[0];
        Sounds = ConfigTable.ReadJsonTable<config_sound>(Path.Combine(GetTablePath(), "sound.json"));
        Views = ConfigTable.ReadJsonTable<config_view>(Path.Combine(GetTablePath(), "view.json"));
        Players = ConfigTable.ReadJsonTable<config_player>(Path.Combine(GetTablePath(), "player.json"));
        Guide_locations = ConfigTable.ReadJsonTable<config_guide_location>(Path.Combine(GetTablePath(), "guide_location.json"));
        Gachas = ConfigTable.ReadJsonTable<config_gacha>(Path.Combine(GetTablePath(), "gacha.json"));
        Fight_boards = ConfigTable.ReadJsonTable<config_fight_board>(Path.Combine(GetTablePath(), "fight_board.json"));
        Fight_rules = ConfigTable.ReadJsonTable<config_fight_rule>(Path.Combine(GetTablePath(), "fight_rule.json"));
        Unlocks = ConfigTable.ReadJsonTable<config_unlock>(Path.Combine(GetTablePath(), "unlock.json"));
        Fight_shops = ConfigTable.ReadJsonTable<config_fight_shop>(Path.Combine(GetTablePath(), "fight_shop.json"));
        Fight_levels = ConfigTable.ReadJsonTable<config_fight_level>(Path.Combine(GetTablePath(), "fight_level.json"));
        Level_set_infos = ConfigTable.ReadJsonTable<config_level_set_info>(Path.Combine(GetTablePath(), "level_set_info.json"));
        Emojis = ConfigTable.ReadJsonTable<config_emoji>(Path.Combine(GetTablePath(), "emoji.json"));
        Tasks = ConfigTable.ReadJsonTable<config_task>(Path.Combine(GetTablePath(), "task.json"));
        Fight_seasons = ConfigTable.ReadJsonTable<config_fight_season>(Path.Combine(GetTablePath(), "fight_season.json"));
        Fight_rewards = ConfigTable.ReadJsonTable<config_fight_reward>(Path.Combine(GetTablePath(), "fight_reward.json"));
        Items = ConfigTable.ReadJsonTable<config_item>(Path.Combine(GetTablePath(), "item.json"));
        Fight_dices = ConfigTable.ReadJsonTable<config_fight_dice>(Path.Combine(GetTablePath(), "fight_dice.json"));
        Event_props = ConfigTable.ReadJsonTable<config_event_prop>(Path.Combine(GetTablePath(), "event_prop.json"));
        Event_group_rounds = ConfigTable.ReadJsonTable<config_event_group_round>(Path.Combine(GetTablePath(), "event_group_round.json"));
        Event_groups = ConfigTable.ReadJsonTable<config_event_group>(Path.Combine(GetTablePath(), "event_group.json"));
        Events = ConfigTable.ReadJsonTable<config_event>(Path.Combine(GetTablePath(), "event.json"));
        Towers = ConfigTable.ReadJsonTable<config_tower>(Path.Combine(GetTablePath(), "tower.json"));
        User_lvs = ConfigTable.ReadJsonTable<config_user_lv>(Path.Combine(GetTablePath(), "user_lv.json"));
        Themes = ConfigTable.ReadJsonTable<config_theme>(Path.Combine(GetTablePath(), "theme.json"));
        Error_codes = ConfigTable.ReadJsonTable<config_error_code>(Path.Combine(GetTablePath(), "error_code.json"));

        items = ConfigTable.ReadJsonTable<config_prop>(Path.Combine(GetTablePath(), "prop.json"));

        // Calls JsonReader directly, which is the same call the ConfigTable.ReadJsonTable wrapper
        // makes. As with constant, an empty result makes [0] throw.
        guideInit = JsonReader.ReadJsonTable<config_fightinit>(Path.Combine(GetTablePath(), "fightinit.json"))[0];
        guidesteps = JsonReader.ReadJsonTable<config_fightstep>(Path.Combine(GetTablePath(), "fightstep.json"));
        NewPlayerGuides = JsonReader.ReadJsonTable<config_new_player_guide>(Path.Combine(GetTablePath(), "new_player_guide.json"));
        PassiveSkills = ConfigTable.ReadJsonTable<config_passive_skill>(Path.Combine(GetTablePath(), "passive_skill.json"));
        ActiveSkills = ConfigTable.ReadJsonTable<config_active_skill>(Path.Combine(GetTablePath(), "active_skill.json"));
        Skill_Buffers = ConfigTable.ReadJsonTable<config_skill_buff>(Path.Combine(GetTablePath(), "skill_buff.json"));
        Buffers = ConfigTable.ReadJsonTable<config_buff>(Path.Combine(GetTablePath(), "buff.json"));
        races = ConfigTable.ReadJsonTable<config_race>(Path.Combine(GetTablePath(), "race.json"));
        // Orders races ascending by sort, so sort values 3, 1, 2 become 1, 2, 3. List.Sort isn't
        // stable, so rows with equal sort values may come out in any order.
        races.Sort(delegate (config_race x, config_race y)
        {
            if (x.sort < y.sort)
            {
                return -1;
            }
            else if (x.sort > y.sort)
            {
                return 1;
            }
            return 0;
        });
        levelInit = ConfigTable.ReadJsonTable<config_level_init>(Path.Combine(GetTablePath(), "level_init.json"));
        Dungeons = ConfigTable.ReadJsonTable<config_dungeon>(Path.Combine(GetTablePath(), "dungeon.json"));
        Maidens = ConfigTable.ReadJsonTable<config_maiden>(Path.Combine(GetTablePath(), "maiden.json"));
    }

    public void Dispose()
    {
    }

    /// <summary>
    /// Loads the serialized ConfigTable asset named config from the bundle file that
    /// PathUtil.GetResPath("config") points to, as an alternative to filling an instance with Load.
    /// Returns null when the bundle fails to load.
    /// </summary>
    public static ConfigTable LoadConfig()
    {
        string fullPathBundle = PathUtil.GetResPath("config");
        AssetBundle assetBundle = AssetBundle.LoadFromFile(fullPathBundle);

        if (assetBundle != null)
        {
            ConfigTable configTable = assetBundle.LoadAsset<ConfigTable>("config");
            // Unload(false) frees the bundle but leaves the assets already loaded from it alive,
            // so the returned table stays usable.
            assetBundle.Unload(false);
            return configTable;
        }
        return null;
    }

    public static void LoadLanuageConfig()
    {
    }

    /// <summary>
    /// Forwards the path, the first data line (3 by default) and key2key to CsvReader unchanged.
    /// </summary>
    public static List<T> ReadCSVTable<T>(string path, int data_start_line = 3, Dictionary<string, string> key2key = null) where T : new()
    {
        return CsvReader.ReadCSVTable<T>(path, data_start_line, key2key);
    }

    /// <summary>
    /// Shared entry point for the JSON tables in Load. The row type needs a public parameterless
    /// constructor.
    /// </summary>
    public static List<T> ReadJsonTable<T>(string path) where T : new()
    {
        return JsonReader.ReadJsonTable<T>(path);
    }
}
