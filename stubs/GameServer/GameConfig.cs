// Stand-in for the game server's copy of the config tables: reads the client's config/config.json.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
    /// <summary>
    /// The few config values the lobby answers need (costs, limits, task, shop, season and gacha rows),
    /// read from {StreamingAssets}/config/config.json. A missing file or field gives the fallback.
    /// </summary>
    public static class GameConfig
    {
        private static JsonElement sRoot;

        public static void Load(string assetsDir)
        {
            string file = assetsDir == null ? null : Path.Combine(assetsDir, "config", "config.json");
            sRoot = file != null && File.Exists(file) ? JsonDocument.Parse(File.ReadAllText(file)).RootElement : default(JsonElement);
        }

        public static int Const(string name, int fallback)
        {
            return Int(Field(sRoot, "constant"), name, fallback);
        }

        public static int[] Consts(string name, params int[] fallback)
        {
            int[] values = Ints(Field(sRoot, "constant"), name);
            return values.Length > 0 ? values : fallback;
        }

        public static List<JsonElement> Table(string name)
        {
            List<JsonElement> rows = new List<JsonElement>();
            JsonElement table = Field(sRoot, name);
            if (table.ValueKind == JsonValueKind.Array)
                rows.AddRange(table.EnumerateArray());
            return rows;
        }

        /// <summary>The row of the table whose "id" is id; ValueKind Undefined when there is none.</summary>
        public static JsonElement Row(string table, int id)
        {
            foreach (JsonElement row in Table(table))
                if (Int(row, "id") == id)
                    return row;
            return default(JsonElement);
        }

        public static int Int(JsonElement row, string name, int fallback = 0)
        {
            JsonElement value = Field(row, name);
            return value.ValueKind == JsonValueKind.Number ? (int)value.GetDouble() : fallback;
        }

        public static string Str(JsonElement row, string name)
        {
            JsonElement value = Field(row, name);
            return value.ValueKind == JsonValueKind.String ? value.GetString() : null;
        }

        public static int[] Ints(JsonElement row, string name)
        {
            JsonElement value = Field(row, name);
            List<int> list = new List<int>();
            if (value.ValueKind == JsonValueKind.Array)
                foreach (JsonElement item in value.EnumerateArray())
                    if (item.ValueKind == JsonValueKind.Number)
                        list.Add((int)item.GetDouble());
            return list.ToArray();
        }

        /// <summary>A jagged config list stored flat as [length, values..., length, values...] (e.g. award_list).</summary>
        public static List<int[]> Rows(int[] flat)
        {
            List<int[]> rows = new List<int[]>();
            for (int i = 0; i < flat.Length && flat[i] > 0 && i + flat[i] < flat.Length; i += flat[i] + 1)
                rows.Add(new List<int>(flat).GetRange(i + 1, flat[i]).ToArray());
            return rows;
        }

        private static JsonElement Field(JsonElement element, string name)
        {
            JsonElement value;
            return element.ValueKind == JsonValueKind.Object && element.TryGetProperty(name, out value) ? value : default(JsonElement);
        }
    }
}
