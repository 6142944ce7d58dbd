/// <summary>
/// Static property key strings, each equal to its field name, plus integer codes for fight types
/// and coin channels.
/// </summary>
public class TGPropertiesDefine
{
    /// <summary>
    /// Key string used as an event property name, e.g. role_id holds "role_id".
    /// </summary>
    public static string channel = "channel";
    public static string subchannel = "subchannel";
    public static string server = "server";
    public static string role_id = "role_id";
    public static string role_level = "role_level";
    public static string register_time = "register_time";
    public static string latest_login_time = "latest_login_time";
    public static string get_honour = "get_honour";

    public static string guide_step = "guide_step";

    public static string rank = "rank";

    public static string role_name = "role_name";

    public static string online_time = "online_time";
    public static string levelup_count = "levelup_count";
    public static string last_level = "last_level";

    public static string fight_type = "fight_type";
    public static string fight_tower = "fight_tower";
    public static string fight_role = "fight_role";
    public static string fight_duration = "fight_duration";
    public static string fight_rank = "fight_rank";

    // 金币使用
    public static string use_coin_count = "use_coin_count";
    /// <summary>
    /// Keys for coin amounts and the channel each came from or went to.
    /// </summary>
    public static string get_coin_count = "get_coin_count";
    public static string use_channel = "use_channel";
    public static string get_channel = "get_channel";
    public static string rotate_type = "rotate_type";
}

/// <summary>
/// Integer codes, one per fight mode named by its field.
/// </summary>
public class FightTypeDefine 
{
    /// <summary>
    /// Fields are static but neither const nor readonly, so any code can reassign them at runtime.
    /// </summary>
    public static int Fight_Room = 11024;
    public static int Fight_Match = 11025;
    public static int Fight_Season = 11026;
    public static int Fight_Practice = 11027;
}

/// <summary>
/// Integer codes for coin sources and sinks, one per channel named by its field.
/// </summary>
public class Coin_Channel 
{
    public static int Email = 20;
    public static int Task = 38;
    public static int Fight = 35;
    public static int SessonShop = 41;
    public static int Practice = 42;
    public static int Laba = 37;
    public static int Rename = 39;
    public static int Gacha = 32;
}
