/*
 * Loads and holds the game's static configuration tables and the player's saved settings, and
 * answers lookups and unlock checks against them. StartUp runs first: it builds every table from
 * ConfigTable through InitConfig and ListToDictionary, then reads or creates the global
 * GameSetting, then indexes the language rows. The global and per-user settings are each paired
 * with a protobuf deep clone that the matching Save method compares against before writing. Skill
 * data arrives separately through the DealSkill callback that LoadSkill registers. CheckConditon
 * and CheckMissConditon substitute live player values into a JSON-held expression and evaluate it
 * with one shared Rpn instance.
 */
using System;
using System.Collections.Generic;
using ELMEREX;
using ProtoBuf;
using System.IO;
using System.Reflection;
using fastJSON;
using RPN;
using UnityEngine;

/// <summary>
/// Static holder; every member is shared process-wide, so the tables are only valid after StartUp
/// has run InitConfig.
/// </summary>
public class Data
{
    public static GameSetting Setting;
    /// <summary>
    /// Deep-cloned snapshot of Setting, refreshed after each load and save; SaveGameSetting writes
    /// only when its != check says Setting differs from this snapshot.
    /// </summary>
    private static GameSetting _savedSetting;

    public static ProfileGameSetting ProfileSetting;
    /// <summary>
    /// Snapshot of ProfileSetting, kept the same way as _savedSetting for SaveProfileGameSetting.
    /// </summary>
    private static ProfileGameSetting _savedProfileSetting;

    public static Dictionary<int, config_sound> Sounds;
    public static Dictionary<int, config_skill> Skills;

    public static Dictionary<int, config_random_names> RandomNames;

    public static Dictionary<string, config_language> Languages;
    public static Dictionary<string, config_view> Views;

    public static Dictionary<int, config_lottery> Lottery;

    public static Dictionary<int, config_maiden> Maidens;
    public static Dictionary<int, config_consume_prop> Consume_props;

    public static Dictionary<int, config_lottery_goods> Lottery_goodss;

    public static Dictionary<int, config_player_skin> Player_skins;

    public static Dictionary<int, config_buff> Buffs;
    public static Dictionary<int, config_guide_location> Guide_locations;

    public static Dictionary<int, config_gacha> Gachas;

    /// <summary>
    /// Kept as lists rather than dictionaries; GetBoard and GetRule find entries by linear scan,
    /// and GetRule matches on the id and sub_id pair.
    /// </summary>
    public static List<config_fight_board> Fight_boards;
    public static List<config_fight_rule> Fight_rules;
    public static Dictionary<int, config_unlock> Unlocks;
    public static Dictionary<int, config_fight_shop> Fight_shops;

    public static Dictionary<int, config_fight_level> Fight_levels;

    public static Dictionary<int, config_level_set_info> Level_set_infos;

    public static Dictionary<int, config_emoji> Emojis;

    public static Dictionary<int, config_task> Tasks;

    public static Dictionary<int, config_fight_season> Fight_seasons;

    /// <summary>
    /// Also left as a list, because GetFightReward matches on the id and sub_id pair.
    /// </summary>
    public static List<config_fight_reward> Fight_rewards;

    public static Dictionary<int, config_fight_dice> Fight_dices;

    public static Dictionary<int, config_event_prop> Event_props;

    public static Dictionary<int, config_event_group_round> Event_group_rounds;

    public static Dictionary<int, config_event_group> Event_groups;
    public static Dictionary<int, config_event_effect> Event_effects;
    public static Dictionary<int, config_event> Events;

    public static Dictionary<int, config_tower> Towers;

    public static Dictionary<int, config_user_lv> User_lvs;

    public static Dictionary<int, config_player> Players;

    public static Dictionary<int, config_theme> Themes;
    public static Dictionary<int, config_error_code> Error_codes;
    public static Dictionary<int, config_prop> Props;
    public static Dictionary<int, config_item> Items;

    public static Dictionary<string, string> Fire_Params;
    public static Dictionary<int, config_race> Races;
    /// <summary>
    /// Race id to the in-use hero ids the player owns; InitAllRaceHasRole builds it on first call
    /// and only ever adds to it.
    /// </summary>
    public static Dictionary<int, List<int>> RaceHasRole;
    /// <summary>
    /// Race id to every in-use hero id of that race, sorted by the player sort value in
    /// InitAllRaceAllRole.
    /// </summary>
    public static Dictionary<int, List<int>> RaceAllRole;
    public static UnityEngine.SystemLanguage Language = SystemLanguage.English;
    public static Dictionary<int, config_dungeon> Dungeon;
    public static Dictionary<int, config_level_init> LevelInit;
    public static Dictionary<int, config_level_content> LevelContent;

    /// <summary>
    /// Set only by LoadPveConfig; holds the LevelInit row of the last level loaded, or null before
    /// any load.
    /// </summary>
    private static config_level_init currLevelInitData = null;
    public static config_level_init CurrLevelInitData
    {
        get { return currLevelInitData; }
    }

    public static Dictionary<int, config_fightstep> FightSteps;

    public static Dictionary<int, config_new_player_guide> NewPlayerGuides;
    /// <summary>
    /// group_id to the guide rows with that group_id, built by InitGuideGroup from NewPlayerGuides.
    /// </summary>
    public static Dictionary<int, List<config_new_player_guide>> GuideGroups;

    /// <summary>
    /// One parser shared by CheckConditon and CheckMissConditon; each call runs Parse and then
    /// Evaluate on this same instance, so the two steps must stay back to back.
    /// </summary>
    private static readonly RPN.Rpn _rpn = new RPN.Rpn();

    public static Dictionary<int, config_active_skill> ActiveSkills;

    public static Dictionary<int, config_skill_buff> Buffers;

    public static Dictionary<int, config_passive_skill> PassiveSkills;

    public static Dictionary<int, config_skill_editor> Skill;
    /// <summary>
    /// Set at the end of StartUp, once the tables, settings and language index are in place;
    /// StartUp does not check whether Skill has been filled yet.
    /// </summary>
    public static bool DataInitialized = false;
    /// <summary>
    /// Starts as an empty instance so reads before InitConfig do not hit null; InitConfig replaces
    /// it with configs.constant.
    /// </summary>
    public static config_constant Constant = new config_constant();
    public static config_fightinit GuideInitData = new config_fightinit();

    /// <summary>
    /// Per-language-column index built by ClassifyLanguage: outer key is a config_language field
    /// name, inner key is KeyId, value is that field's text.
    /// </summary>
    private static Dictionary<string, Dictionary<string, string>> _languages = new Dictionary<string, Dictionary<string, string>>();

    /// <summary>
    /// Order matters: InitConfig must run before the settings load, because LoadDefaultSetting
    /// reads Constant.rot_threshold and Gachas, and ClassifyLanguage needs the Languages table that
    /// InitConfig loads.
    /// </summary>
    public static void StartUp()
    {
        float t1 = Time.realtimeSinceStartup;
        ConfigTable config = ConfigTable.LoadConfig();
        InitConfig(config);
        // The table object is released once its lists have been copied into the static fields.
        config.Dispose();
        if (File.Exists(PathUtil.GameSettingPath))
        {
            try
            {
                using (MemoryStream ms = new MemoryStream(File.ReadAllBytes(PathUtil.GameSettingPath)))
                {
                    // On success the snapshot is a deep clone, so later edits to Setting do not
                    // change _savedSetting.
                    Setting = Serializer.Deserialize<GameSetting>(ms);
                    _savedSetting = Serializer.DeepClone(Setting);
                }
            }
            catch
            {
                Debug.LogError("设置数据结构异常");
                File.Delete(PathUtil.GameSettingPath);
                LoadDefaultSetting();
            }
        }
        else
        {
            LoadDefaultSetting();
        }
        ClassifyLanguage();
        DataInitialized = true;
    }

    /// <summary>
    /// The snapshot is cloned before the defaults below are assigned, so it holds a bare
    /// GameSetting; as a result the first SaveGameSetting sees a difference.
    /// </summary>
    private static void LoadDefaultSetting()
    {
        Setting = new GameSetting();
        _savedSetting = Serializer.DeepClone(Setting);
        Setting._bgmVolume = 1f;
        Setting._soundFxVolume = 1f;
        Setting._bgmEnabled = true;
        Setting._soundFxEnabled = true;
        Setting._openAi = false;
        Setting.QuickRot = true;
        Setting.DefaultRSolution = true; //默认高分辨率
        Setting.RSolution1 = false;
        Setting.RSolution2 = false;
        Setting.RotThreshold = Constant.rot_threshold;
        Setting.EnableVibrate = false;
        Setting.MatchSubId = 1;
        Setting.SeasonSubId = 1;

        // All gachas count toward the max, but only those with lv 1 or lower start unlocked; for
        // example, gachas with lv 1, 1 and 3 give NiuDanMaxCount 3 and NiuDanUnlockCount 2.
        Setting.NiuDanMaxCount = Data.Gachas.Count;
        int count = 0;
        foreach (KeyValuePair<int, config_gacha> gacha in Data.Gachas)
        {
            if (gacha.Value.lv <= 1)
            {
                count++;
            }
        }
        Setting.NiuDanUnlockCount = count;
    }
    /// <summary>
    /// Needs Setting to be non-null, so StartUp must have run; it rewrites the whole file from a
    /// fresh serialization.
    /// </summary>
    public static void SaveGameSetting()
    {
        if (_savedSetting != Setting)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                
                Serializer.Serialize<GameSetting>(ms, Setting);
                // The old file is removed before the new bytes are written out in one call.
                if (File.Exists(PathUtil.GameSettingPath))
                {
                    File.Delete(PathUtil.GameSettingPath);
                }
                File.WriteAllBytes(PathUtil.GameSettingPath, ms.ToArray());
                // The snapshot is refreshed only after the write succeeds, so a failed write
                // leaves the next save still pending.
                _savedSetting = Serializer.DeepClone(Setting);
            }
        }
    }

    /// <summary>
    /// The user id comes from the "user" presenter, so this must run after login; for user id 42
    /// the file is GameSettingPath followed by "_42".
    /// </summary>
    public static void LoadProfileGameSetting()
    {
        UserPresent userPresent = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
        int userId = userPresent.GetUserId();
        // With no logged-in user (id 0 or less) nothing is loaded and ProfileSetting keeps its
        // earlier value, which may be null.
        if (userId > 0)
        { 
            if (File.Exists(PathUtil.GameSettingPath + "_" + userId))
            {
                try
                {
                    using (MemoryStream ms = new MemoryStream(File.ReadAllBytes(PathUtil.GameSettingPath + "_" + userId)))
                    {
                        ProfileSetting = Serializer.Deserialize<ProfileGameSetting>(ms);
                        _savedProfileSetting = Serializer.DeepClone(ProfileSetting);
                    }
                }
                catch
                {
                    Debug.LogError("设置数据结构异常");
                    File.Delete(PathUtil.GameSettingPath + "_" + userId);
                    LoadDefaultProfileSetting();
                }
            }
            else
            {
                LoadDefaultProfileSetting();
            }
        }
        else
        {
            //玩家未登入
        }

    }
     /// <summary>
     /// The user id is read again at save time, so the file name follows whoever is logged in now,
     /// not whoever was logged in at load.
     /// </summary>
     public static void SaveProfileGameSetting()
     {
         if (_savedProfileSetting != ProfileSetting)
         {
            using (MemoryStream ms = new MemoryStream())
            {
                UserPresent userPresent = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
                int userId = userPresent.GetUserId();
                Serializer.Serialize<ProfileGameSetting>(ms, ProfileSetting);
                if (File.Exists(PathUtil.GameSettingPath + "_" + userId))
                {
                    File.Delete(PathUtil.GameSettingPath + "_" + userId);
                }
                File.WriteAllBytes(PathUtil.GameSettingPath + "_" + userId, ms.ToArray());
                _savedProfileSetting = Serializer.DeepClone(ProfileSetting);
                }

         }
     }

    /// <summary>
    /// Same pattern as LoadDefaultSetting: the snapshot is taken before the fields are set, and the
    /// gacha counts use the same lv 1 or lower rule.
    /// </summary>
    private static void LoadDefaultProfileSetting()
    {
        ProfileSetting = new ProfileGameSetting();
        _savedProfileSetting = Serializer.DeepClone(ProfileSetting);
        ProfileSetting.MatchSubId = 1;
        ProfileSetting.SeasonSubId = 1;

        ProfileSetting.NiuDanMaxCount = Data.Gachas.Count;
        int count = 0;
        foreach (KeyValuePair<int, config_gacha> gacha in Data.Gachas)
        {
            if (gacha.Value.lv <= 1)
            {
                count++;
            }
        }
        ProfileSetting.NiuDanUnlockCount = count;
    }

    /// <summary>
    /// Reads every public instance field of each language row by reflection, so a new language
    /// column added to config_language is indexed without any change here.
    /// </summary>
    private static void ClassifyLanguage()
    {
        if (Languages == null || Languages.Count == 0)
        {
            return;
        }
        foreach (config_language cfg in Languages.Values)
        {
            Type type = cfg.GetType();
            BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
            FieldInfo[] fields = type.GetFields(flags);
            for (int i = 0; i < fields.Length; i++)
            {
                // These two fields are the row's key and a note, not translated text, so they get
                // no column.
                if (fields[i].Name == "Comment" || fields[i].Name == "KeyId")
                {
                    continue;
                }
                Dictionary<string, string> typeLanguage = null;
                string content = string.Empty;
                object field = fields[i].GetValue(cfg);
                // A null field is stored as an empty string rather than skipped, so every KeyId
                // appears in every column.
                if (field != null)
                {
                    content = field.ToString();
                }
                if (_languages.TryGetValue(fields[i].Name, out typeLanguage))
                {
                    // If a KeyId repeats, the first row's text is kept and later ones are ignored.
                    if (!typeLanguage.ContainsKey(cfg.KeyId))
                    {
                        typeLanguage.Add(cfg.KeyId, content);
                    }
                }
                else
                {
                    typeLanguage = new Dictionary<string, string>();
                    _languages.Add(fields[i].Name, typeLanguage);
                    typeLanguage.Add(cfg.KeyId, content);
                }
            }
        }
    }

    /// <summary>
    /// Scans the values for a matching id field instead of using the dictionary key; since
    /// InitConfig keys NewPlayerGuides by "id", both give the same row. Returns null when none
    /// matches.
    /// </summary>
    public static config_new_player_guide GetGuideTable(int id)
    {
        foreach (config_new_player_guide newPlayerGuide in Data.NewPlayerGuides.Values)
        {
            if (newPlayerGuide.id == id)
            {
                return newPlayerGuide;
            }
        }
        return null;
    }

    /// <summary>
    /// Turns a config list into a dictionary keyed by the public field named key, read by
    /// reflection; a null list gives null.
    /// </summary>
    public static Dictionary<TK, TV> ListToDictionary<TK, TV>(List<TV> datas, string key)
    {
        if (datas == null)
        {
            return null;
        }
        Type dataType = typeof(TV);
        FieldInfo type = dataType.GetField(key);
        // The field type must equal TK exactly; for example, an int field with TK long logs an
        // error and returns null instead of a dictionary.
        if (type.FieldType == typeof(TK))
        {
            Dictionary<TK, TV> result = new Dictionary<TK, TV>();

            for (int i = 0; i < datas.Count; i++)
            {

                // The indexer overwrites, so for duplicate keys the last row in the list wins; for
                // example, two rows with id 5 leave only the second.
                result[(TK)type.GetValue(datas[i])] = datas[i];
            }

            return result;
        }
        Debug.LogError("list 转dictionary失败，Key字段类型没对上");
        return null;
    }

    /// <summary>
    /// Copies each list from the loaded ConfigTable into its static lookup, mostly keyed by "id";
    /// the exceptions are key fields chosen per table, such as lv, error_code, view_name and
    /// reward.
    /// </summary>
    private static void InitConfig(ConfigTable configs)
    {
        Constant = configs.constant;
        Sounds = ListToDictionary<int, config_sound>(configs.Sounds, "ID");
        RandomNames = ListToDictionary<int, config_random_names>(configs.RandomNames, "id");
        Views = ListToDictionary<string, config_view>(configs.Views, "view_name");
        Players = ListToDictionary<int, config_player>(configs.Players, "id");
        Maidens = ListToDictionary<int, config_maiden>(configs.Maidens, "id");
        Consume_props = ListToDictionary<int, config_consume_prop>(configs.Consume_props, "id");
        Lottery_goodss = ListToDictionary<int, config_lottery_goods>(configs.Lottery_goodss, "id");
        Player_skins = ListToDictionary<int, config_player_skin>(configs.Player_skins, "id");
        Buffs = ListToDictionary<int, config_buff>(configs.Buffs, "id");
        Guide_locations = ListToDictionary<int, config_guide_location>(configs.Guide_locations, "id");
        Gachas = ListToDictionary<int, config_gacha>(configs.Gachas, "id");
        Fight_boards = configs.Fight_boards;
        Fight_rules = configs.Fight_rules;
        Unlocks = ListToDictionary<int, config_unlock>(configs.Unlocks, "id");
        Fight_shops = ListToDictionary<int, config_fight_shop>(configs.Fight_shops, "id");
        Fight_levels = ListToDictionary<int, config_fight_level>(configs.Fight_levels, "id");
        Level_set_infos = ListToDictionary<int, config_level_set_info>(configs.Level_set_infos, "id");
        Emojis = ListToDictionary<int, config_emoji>(configs.Emojis, "id");
        Tasks = ListToDictionary<int, config_task>(configs.Tasks, "id");
        Fight_seasons = ListToDictionary<int, config_fight_season>(configs.Fight_seasons, "id");
        Fight_rewards = configs.Fight_rewards;
        Fight_dices = ListToDictionary<int, config_fight_dice>(configs.Fight_dices, "id");
        Event_props = ListToDictionary<int, config_event_prop>(configs.Event_props, "id");
        Event_group_rounds = ListToDictionary<int, config_event_group_round>(configs.Event_group_rounds, "id");
        Event_groups = ListToDictionary<int, config_event_group>(configs.Event_groups, "id");
        Events = ListToDictionary<int, config_event>(configs.Events, "id");
        Towers = ListToDictionary<int, config_tower>(configs.Towers, "id");
        User_lvs = ListToDictionary<int, config_user_lv>(configs.User_lvs, "lv");
        Themes = ListToDictionary<int, config_theme>(configs.Themes, "id");
        Error_codes = ListToDictionary<int, config_error_code>(configs.Error_codes, "error_code");
        // Props is built from configs.items, while Items on the next line comes from
        // configs.Items; these are two separate lists.
        Props = ListToDictionary<int, config_prop>(configs.items, "id");
        Items = ListToDictionary<int, config_item>(configs.Items, "id");
        Races = ListToDictionary<int, config_race>(configs.races, "id");
        LoadFireParams();
        GuideInitData = configs.guideInit;
        // The same guidesteps list feeds both FightSteps and GuideCmdMgr.
        FightSteps = ListToDictionary<int, config_fightstep>(configs.guidesteps, "id");
        NewPlayerGuides = ListToDictionary<int, config_new_player_guide>(configs.NewPlayerGuides,"id");
        GuideCmdMgr.Instance.Init(configs.guidesteps);
        ActiveSkills = ListToDictionary<int, config_active_skill>(configs.ActiveSkills, "id");
        PassiveSkills = ListToDictionary<int, config_passive_skill>(configs.PassiveSkills, "id");
        Buffers = ListToDictionary<int, config_skill_buff>(configs.Skill_Buffers, "id");
        LevelInit = ListToDictionary<int, config_level_init>(configs.levelInit, "id");
        Dungeon = ListToDictionary<int, config_dungeon>(configs.Dungeons, "id");
        Lottery = ListToDictionary<int, config_lottery>(configs.Lottery, "reward");
        // These calls read tables filled above: InitGuideGroup needs NewPlayerGuides, and
        // InitAllRaceAllRole needs Races and Players, so they must stay after those assignments.
        InitGuideGroup();
        LoadLanguageConfig();
        LoadSkill();
        InitAllRaceAllRole();
        UnityEngine.Debug.Log("InitConfig");
    }
    public static void LoadLanguageConfig()
    {
        // Languages has a string key, KeyId; ClassifyLanguage later reads this table to build
        // _languages.
        LanguageConfigTable lanConfig = LanguageConfigTable.LoadConfig(null);
        Languages = ListToDictionary<string, config_language>(lanConfig.Languages, "KeyId");
    }

    /// <summary>
    /// Indexing LevelInit with an unknown id throws. The content table name comes from the id, for
    /// example "level_content_3" for id 3, and LevelContent is replaced on each call.
    /// </summary>
    public static void LoadPveConfig(int id)
    {
        currLevelInitData = Data.LevelInit[id];
        string configName = "level_content_" + id;
        PVEConfigTable pveConfig = PVEConfigTable.LoadConfig(configName);
        LevelContent = ListToDictionary<int, config_level_content>(pveConfig.PVELevelContent, "id");
    }

    private static void InitGuideGroup()
    {
        GuideGroups = new Dictionary<int, List<config_new_player_guide>>();
        // Rows keep the enumeration order of NewPlayerGuides within each group.
        foreach (config_new_player_guide newPlayerGuide in Data.NewPlayerGuides.Values)
        {
            if (!GuideGroups.ContainsKey(newPlayerGuide.group_id))
            {
                GuideGroups.Add(newPlayerGuide.group_id, new List<config_new_player_guide>());
            }
            GuideGroups[newPlayerGuide.group_id].Add(newPlayerGuide);
        }
    }

    /// <summary>
    /// Returns null for an unknown id; Skill is only set once DealSkill has run.
    /// </summary>
    public static config_skill_editor GetSkill(int id)
    {
        config_skill_editor skill = null;
        if (Skill.TryGetValue(id, out skill))
        {
            return skill;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Returns the first board whose id matches, or null if none does.
    /// </summary>
    public static config_fight_board GetBoard(int type)
    {
        for (int i = 0; i < Fight_boards.Count; i++)
        {
            if (Fight_boards[i].id == type)
            {
                return Fight_boards[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Both id and sub_id must match; the first match in list order is returned, or null if there
    /// is none.
    /// </summary>
    public static config_fight_reward GetFightReward(int id, int subid)
    {
        for (int i = 0; i < Fight_rewards.Count; i++)
        {
            if (Fight_rewards[i].id == id && Fight_rewards[i].sub_id == subid)
            {
                return Fight_rewards[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Same two-part match as GetFightReward; returns null when no rule fits.
    /// </summary>
    public static config_fight_rule GetRule(int id, int subId)
    {
        for (int i = 0; i < Fight_rules.Count; i++)
        {
            config_fight_rule rule = Fight_rules[i];
            if (rule.id == id && rule.sub_id == subId)
            {
                return rule;
            }
        }
        return null;
    }

    /// <summary>
    /// A null key or a missing KeyId both give an empty string, so callers can show the result
    /// directly.
    /// </summary>
    public static string GetLanguageValue(string key)
    {
        string text = string.Empty;
        config_language lanCfg = null;
        if (key == null || !Data.Languages.TryGetValue(key, out lanCfg))
        {
            return string.Empty;
        }
        return lanCfg.value;
    }

    /// <summary>
    /// Registers DealSkill as GameManager's file callback before starting the load of
    /// Skill/skill.bin; the Skill table is filled only when that callback runs.
    /// </summary>
    public static void LoadSkill()
    {
        ELMEREX.GameManager.Instance.LoadFile = DealSkill;
        ELMEREX.GameManager.Instance.DoStartCourtine(PathUtil.GetResPath("Skill/skill.bin"));
    }

    /// <summary>
    /// Replaces Skill with a new dictionary built from the protobuf list; Dictionary.Add throws if
    /// two entries share an id.
    /// </summary>
    public static void DealSkill(byte[] content)
    {
        List<config_skill_editor> skill = null;
        skill = Serializer.Deserialize<List<config_skill_editor>>(new MemoryStream(content, 0, content.Length));
        foreach (config_skill_editor item in skill)
        {
            // Each skill's Sorts and SortFrames run before it is stored, so lookups through
            // GetSkill return entries that have already been through both calls.
            item.Sorts();
            item.SortFrames();
        }
        Skill = new Dictionary<int, config_skill_editor>();
        foreach (config_skill_editor skillItem in skill)
        {
            Skill.Add(skillItem.id, skillItem);
        }
    }

    /// <summary>
    /// Writes the Skill table back as a protobuf list to StreamingAssets/Skill/skill.bin under
    /// Application.dataPath; it does nothing when Skill is null or empty.
    /// </summary>
    public static void SaveSkill()
    {
        if (Skill == null || Skill.Count == 0)
        {
            return;
        }
        List<config_skill_editor> skill = new List<config_skill_editor>();
        foreach (KeyValuePair<int, config_skill_editor> data in Skill)
        {
            skill.Add(data.Value);
        }
        MemoryStream stream = new MemoryStream();
        Serializer.Serialize<List<config_skill_editor>>(stream, skill);
        // After Serialize the stream position equals the number of bytes written, so the buffer is
        // sized from it and the stream is rewound to read them back.
        byte[] content = new byte[stream.Position];
        stream.Position = 0;
        stream.Read(content, 0, content.Length);

        try
        {
            File.WriteAllBytes(System.IO.Path.Combine(UnityEngine.Application.dataPath + "/StreamingAssets/", "Skill/skill.bin"), content);
        }
        catch (Exception err)
        {
            UnityEngine.Debug.LogError("保存失败 " + err.Message);
            return;
        }
        UnityEngine.Debug.Log("技能保存成功");
    }

    /// <summary>
    /// Each asset in the "fire/fire" bundle becomes one entry: the last path segment with ".txt"
    /// removed is the key, and the loaded object's ToString() result is the value; for example
    /// "x/y/abc.txt" gives the key "abc". Duplicate names make Add throw.
    /// </summary>
    private static void LoadFireParams()
    {
        Fire_Params = new Dictionary<string, string>();
        string[] fires = ResourceManager.Instance.GetAllAssetsName("fire/fire");
        string assetName = string.Empty;
        for (int i = 0; i < fires.Length; i++)
        {
            string[] arr = fires[i].Split('/');
            assetName = arr[arr.Length - 1].Replace(".txt", string.Empty);
            Fire_Params.Add(assetName, ResourceManager.Instance.Load<UnityEngine.Object>("fire/fire:" + assetName).ToString());
        }
    }

    /// <summary>
    /// Returns null when the id is not in Sounds.
    /// </summary>
    public static config_sound GetSound(int id)
    {
        config_sound sound = null;
        Sounds.TryGetValue(id, out sound);
        return sound;
    }

    /// <summary>
    /// Only races with is_use 1 get a list, and a player is added only if it is in use and its race
    /// already has a list, so in-use players of unused races are left out.
    /// </summary>
    public static void InitAllRaceAllRole()
    {
        RaceAllRole = new Dictionary<int, List<int>>();
        foreach (KeyValuePair<int, config_race> item in Races)
        {
            if (item.Value.is_use == 1)
            {
                RaceAllRole.Add(item.Key, new List<int>());
            }

        }
        foreach (KeyValuePair<int, config_player> item in Players)
        {
            if (item.Value.is_use == 1)
            {
                if (RaceAllRole.ContainsKey(item.Value.race))
                {
                    RaceAllRole[item.Value.race].Add(item.Key);
                }
            }
        }
        foreach (KeyValuePair<int, List<int>> item in RaceAllRole)
        {
            // Each list is sorted ascending by the player's sort value; for example, sort values
            // 3, 1, 2 give the order 1, 2, 3.
            item.Value.Sort(delegate (int x, int y)
            {
                if (Players[x].sort < Players[y].sort)
                {
                    return -1;
                }
                else if (Players[x].sort > Players[y].sort)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            });
        }
    }

    /// <summary>
    /// The map is created once; later calls add newly owned heroes without clearing, and Contains
    /// stops duplicates. Each in-use hero's race must be an in-use race, because RaceHasRole[race]
    /// is indexed directly.
    /// </summary>
    public static void InitAllRaceHasRole(List<protobuf.pbHero> role)
    {
        if (RaceHasRole == null)
        {
            RaceHasRole = new Dictionary<int, List<int>>();
            foreach (KeyValuePair<int, config_race> item in Races)
            {
                if (item.Value.is_use == 1)
                {
                    RaceHasRole.Add(item.Key, new List<int>());
                }

            }
        }
        int race = 0;
        for (int i = 0; i < role.Count; i++)
        {
            // A null hero_id becomes 0 through GetValueOrDefault, so Players must hold every id
            // passed in.
            if (Players[role[i].hero_id.GetValueOrDefault()].is_use == 1)
            {
                race = Players[role[i].hero_id.GetValueOrDefault()].race;
                if (!RaceHasRole[race].Contains(role[i].hero_id.GetValueOrDefault()))
                {
                    RaceHasRole[race].Add(role[i].hero_id.GetValueOrDefault());
                }
            }
        }
    }

    /// <summary>
    /// Protobuf round-trip helpers; DeSerialize expects bytes in the format Serialize produces for
    /// the same T.
    /// </summary>
    public static byte[] Serialize<T>(T inst)
    {
        using (MemoryStream ms = new MemoryStream())
        {
            Serializer.Serialize(ms, inst);
            return ms.ToArray();
        }
    }

    public static T DeSerialize<T>(byte[] data)
    {
        using (MemoryStream ms = new MemoryStream(data))
        {
            return Serializer.Deserialize<T>(ms);
        }
    }

    /// <summary>
    /// condition[0] is the lower bound and condition[1] the upper bound, both inclusive. With
    /// ranges [0,99] and [100,199], a score of 150 returns the second level; a score outside every
    /// range returns the last level enumerated, or null if the table is empty.
    /// </summary>
    public static config_fight_level GetCurrentLv(int score)
    {
        config_fight_level current_level = null;
        foreach (config_fight_level level in Data.Fight_levels.Values)
        {
            if (score <= level.condition[1] && score >= level.condition[0])
            {
                return level;
            }
            current_level = level;
        }
        return current_level;
    }

    /// <summary>
    /// Uses the same inclusive range test as GetCurrentLv but returns the level id, and 0 when no
    /// range holds the score.
    /// </summary>
    public static int GetCurrentSeasonLevel(int score)
    {
        foreach (config_fight_level level in Data.Fight_levels.Values)
        {
            if (score >= level.condition[0] && score <= level.condition[1])
            {
                return level.id;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns the "user_lv" value from the unlock condition plus one; for example {"user_lv":5}
    /// gives 6. A value that fails to parse leaves index 0, so it gives 1. A missing id, an empty
    /// condition or no user_lv key gives 0.
    /// </summary>
    public static int GetCoditionLv(int id)
    {
        config_unlock unlock = null;
        if (Data.Unlocks.TryGetValue(id, out unlock))
        {
            if (!string.IsNullOrEmpty(unlock.condition))
            {
                Dictionary<string, object> exp = (Dictionary<string, object>)JSON.Parse(unlock.condition);
                foreach (KeyValuePair<string, object> item in exp)
                {
                    switch (item.Key)
                    {
                        case "user_lv":
                            int index = 0;
                            int.TryParse(item.Value.ToString(), out index);
                            index = index + 1;
                            return index;

                    }
                }
            }
            else
            {
                return 0;
            }
        }
        return 0;
    }

    /// <summary>
    /// The condition is JSON whose "exp" key holds an expression and whose other keys hold
    /// thresholds. An empty condition means unlocked (true); a missing id, a missing "exp" or an
    /// expression that fails to parse gives false.
    /// </summary>
    public static bool CheckConditon(int id)
    {
        bool result = false;
        config_unlock unlock = null;
        if (Data.Unlocks.TryGetValue(id, out unlock))
        {
            if (!string.IsNullOrEmpty(unlock.condition))
            {
                Dictionary<string, object> exp = (Dictionary<string, object>)JSON.Parse(unlock.condition);
                if (exp.ContainsKey("exp"))
                {
                    string expression = exp["exp"].ToString();
                    foreach (KeyValuePair<string, object> items in exp)
                    {
                        switch (items.Key)
                        {
                            case "user_lv":
                                UserPresent userPresent = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
                                UserModel userModel = userPresent.GetModel();
                                int var_user_lv = userModel.userInfo.lv.GetValueOrDefault();
                                int user_lv = System.Convert.ToInt32(items.Value);
                                // "var_user_lv" must be replaced before "user_lv", or the second
                                // Replace would also turn its "user_lv" part into a number.
                                // Example: with "var_user_lv>=user_lv", a threshold of 5 and a
                                // player at level 7, the text becomes "7>=5".
                                expression = expression.Replace("var_" + items.Key, var_user_lv + string.Empty);
                                expression = expression.Replace(items.Key, user_lv.ToString());
                                break;
                        }
                    }
                    if (Data._rpn.Parse(expression))
                    {

                        object value = Data._rpn.Evaluate();
                        // The evaluated object is compared through its text, so only a result
                        // whose string is exactly "True" counts as met.
                        result = value.ToString() == "True";
                    }
                }
                else
                {
                }
            }
            else
            {
                return true;
            }
        }
        return result;
    }

    /// <summary>
    /// Same scheme as CheckConditon, applied to Maidens conditions, with more placeholders filled
    /// from open views, the last fight result and pending mission rewards.
    /// </summary>
    public static bool CheckMissConditon(int id)
    {
        bool result = false;
        config_maiden unlock = null;
        if (Data.Maidens.TryGetValue(id, out unlock))
        {
            if (!string.IsNullOrEmpty(unlock.condition))
            {
                Dictionary<string, object> exp = (Dictionary<string, object>)JSON.Parse(unlock.condition);
                if (exp.ContainsKey("exp"))
                {
                    string expression = exp["exp"].ToString();
                    foreach (KeyValuePair<string, object> item in exp)
                    {
                        switch (item.Key)
                        {
                            case "view":
                                {
                                    int var_value = 0;
                                    // "view" maps view names to 1 (should be open) or 0 (should be
                                    // closed); var_value becomes 1 if any listed view is in its
                                    // wanted state, and the bare word "view" in the expression is
                                    // replaced by that 0 or 1.
                                    Dictionary<string, object> views = item.Value as Dictionary<string, object>;
                                    if (views != null)
                                    {
                                        foreach (KeyValuePair<string, object> itemView in views)
                                        {
                                            bool isOpen = System.Convert.ToInt32(itemView.Value) == 1;
                                            if (PresenterMgr.Instance.IsViewOpened(itemView.Key) == isOpen)
                                            {
                                                var_value = 1;
                                            }
                                        }
                                    }
                                    else
                                    {
                                    }

                                    expression = expression.Replace(item.Key, var_value.ToString());
                                    break;
                                }
                            case "user_lv":
                                {
                                    UserPresent userPresent = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
                                    UserModel userModel = userPresent.GetModel();
                                    int var_user_lv = userModel.userInfo.lv.GetValueOrDefault();
                                    int user_lv = System.Convert.ToInt32(item.Value);
                                    expression = expression.Replace("var_" + item.Key, var_user_lv + string.Empty);
                                    expression = expression.Replace(item.Key, user_lv.ToString());
                                    break;
                                }
                            case "win_count":
                                {
                                    FightPresent fightPresent = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
                                    FightModel fightModel = fightPresent.GetModel();
                                    UserPresent userPresent = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
                                    UserModel userModel = userPresent.GetModel();
                                    if (fightModel.ResultList != null)
                                    {
                                        // Only the local user's row in the fight results is used;
                                        // if ResultList is null or has no such row, the win_count
                                        // placeholders stay unreplaced in the expression.
                                        for (int i = 0; i < fightModel.ResultList.list.Count; i++)
                                        {
                                            if (fightModel.ResultList.list[i].user_id == userModel.userInfo.id)
                                            {
                                                protobuf.pbFightResult fightResult = fightModel.ResultList.list[i];
                                                int val = fightResult.acc_ret.GetValueOrDefault();
                                                // A negative acc_ret becomes its absolute value
                                                // times 1000, and the threshold is changed the same
                                                // way, so both sides are compared on one scale; for
                                                // example -3 becomes 3000 and 2 stays 2.
                                                if (val < 0)
                                                {
                                                    val = System.Math.Abs(val) * 1000;
                                                }
                                                expression = expression.Replace("var_" + item.Key, val + string.Empty);
                                                int exp_val = System.Convert.ToInt32(item.Value);
                                                if (exp_val < 0)
                                                {
                                                    exp_val = System.Math.Abs(exp_val) * 1000;
                                                }
                                                expression = expression.Replace(item.Key, exp_val.ToString());
                                            }
                                        }
                                    }
                                    else
                                    {
                                    }

                                    break;
                                }
                            case "first_win":
                                {
                                    FightPresent fightPresent = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
                                    FightModel fightModel = fightPresent.GetModel();
                                    UserPresent userPresent = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
                                    UserModel userModel = userPresent.GetModel();
                                    if (fightModel.ResultList != null)
                                    {
                                        for (int i = 0; i < fightModel.ResultList.list.Count; i++)
                                        {
                                            if (fightModel.ResultList.list[i].user_id == userModel.userInfo.id)
                                            {
                                                protobuf.pbFightResult fightResult = fightModel.ResultList.list[i];
                                                // var_first_win takes the result's first_win value,
                                                // with null as 0, and first_win takes the configured
                                                // number; first_failed below works the same way with
                                                // first_fail.
                                                expression = expression.Replace("var_" + item.Key, fightResult.first_win.GetValueOrDefault() + string.Empty);
                                                expression = expression.Replace(item.Key, System.Convert.ToInt32(item.Value).ToString());
                                            }
                                        }
                                    }
                                    else
                                    {
                                    }
                                    break;
                                }
                            case "first_failed":
                                {
                                    FightPresent fightPresent = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
                                    FightModel fightModel = fightPresent.GetModel();
                                    UserPresent userPresent = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
                                    UserModel userModel = userPresent.GetModel();
                                    if (fightModel.ResultList != null)
                                    {
                                        for (int i = 0; i < fightModel.ResultList.list.Count; i++)
                                        {
                                            if (fightModel.ResultList.list[i].user_id == userModel.userInfo.id)
                                            {
                                                protobuf.pbFightResult fightResult = fightModel.ResultList.list[i];
                                                expression = expression.Replace("var_" + item.Key, fightResult.first_fail.GetValueOrDefault() + string.Empty);
                                                expression = expression.Replace(item.Key, System.Convert.ToInt32(item.Value).ToString());
                                            }
                                        }
                                    }
                                    else
                                    {
                                    }
                                    break;
                                }

                            case "task_count":
                                {
                                    MissionPresent missionPresenter = PresenterMgr.Instance.GetPresenter<MissionPresent>("mission");
                                    // var_task_count is 1 when the mission presenter reports a
                                    // finished mission whose reward has not been collected,
                                    // otherwise 0.
                                    int can_get = missionPresenter.CheckFinishNotGetRewardMissionCount(null) ? 1 : 0;
                                    UserPresent userPresent = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
                                    UserModel userModel = userPresent.GetModel();
                                    expression = expression.Replace("var_" + item.Key, can_get + string.Empty);
                                    expression = expression.Replace(item.Key, System.Convert.ToInt32(item.Value).ToString());
                                    break;
                                }
                        }
                    }
                    // All placeholders must have been replaced by now for Parse to see a plain
                    // numeric expression; the outcome is read the same way as in CheckConditon.
                    if (Data._rpn.Parse(expression))
                    {

                        object value = Data._rpn.Evaluate();
                        result = value.ToString() == "True";
                    }
                }
                else
                {
                }
            }
            else
            {
                return true;
            }
        }
        return result;
    }
}
