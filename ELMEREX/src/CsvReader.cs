using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

/// <summary>
/// Config tables as CSV: the first row names the public fields, the rows after it up to the first
/// data row describe them (e.g. a comment row and a type row), then one row per entry. Cells
/// holding a comma, a quote or a line break are quoted, with quotes doubled. Simple field types
/// are read as text; any other type as JSON.
/// </summary>
public sealed class CsvReader
{
    /// <summary>
    /// data_start_line is the index of the first data row (row 0 holds the names). key2key maps a
    /// column name to the field it fills. Unknown columns and empty cells are skipped.
    /// </summary>
    public static List<T> ReadCSVTable<T>(string path, int data_start_line = 3, Dictionary<string, string> key2key = null) where T : new()
    {
        List<List<string>> rows = ParseRows(File.ReadAllText(path, Encoding.UTF8));
        List<T> tables = new List<T>();
        if (rows.Count == 0)
        {
            return tables;
        }
        List<string> names = rows[0];
        FieldInfo[] fields = new FieldInfo[names.Count];
        for (int c = 0; c < names.Count; c++)
        {
            string name = names[c].Trim();
            string mapped;
            if (key2key != null && key2key.TryGetValue(name, out mapped))
            {
                name = mapped;
            }
            fields[c] = typeof(T).GetField(name);
        }
        for (int r = data_start_line; r < rows.Count; r++)
        {
            T row = new T();
            for (int c = 0; c < fields.Length && c < rows[r].Count; c++)
            {
                string cell = rows[r][c];
                if (fields[c] != null && !string.IsNullOrEmpty(cell))
                {
                    fields[c].SetValue(row, FromText(cell, fields[c].FieldType));
                }
            }
            tables.Add(row);
        }
        return tables;
    }

    /// <summary>
    /// Whether a field of this type is kept as plain text (else as JSON).
    /// </summary>
    internal static bool IsText(Type type)
    {
        return type.IsPrimitive || type == typeof(string) || type.IsEnum;
    }

    private static object FromText(string text, Type type)
    {
        if (IsText(type))
        {
            return TypeDescriptor.GetConverter(type).ConvertFromString(null, CultureInfo.InvariantCulture, text);
        }
        return fastJSON.JSON.ToObject(text, type);
    }

    private static List<List<string>> ParseRows(string text)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder cell = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < text.Length; i++)
        {
            char ch = text[i];
            if (quoted)
            {
                if (ch == '"' && i + 1 < text.Length && text[i + 1] == '"')
                {
                    cell.Append('"');
                    i++;
                }
                else if (ch == '"')
                {
                    quoted = false;
                }
                else
                {
                    cell.Append(ch);
                }
            }
            else if (ch == '"')
            {
                quoted = true;
            }
            else if (ch == ',')
            {
                row.Add(cell.ToString());
                cell.Length = 0;
            }
            else if (ch == '\n' || ch == '\r')
            {
                if (ch == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                {
                    i++;
                }
                row.Add(cell.ToString());
                cell.Length = 0;
                rows.Add(row);
                row = new List<string>();
            }
            else
            {
                cell.Append(ch);
            }
        }
        if (cell.Length > 0 || row.Count > 0)
        {
            row.Add(cell.ToString());
            rows.Add(row);
        }
        return rows;
    }
}

/// <summary>
/// Writes a table in the form CsvReader reads.
/// </summary>
public sealed class CsvWriter
{
    /// <summary>
    /// Returns the CSV text: the field names (renamed by key2key when given), the description rows,
    /// then one row per entry. The caller writes the text with encoding.
    /// </summary>
    public static string WriteCsvTable<T>(List<T> datas, Encoding encoding, Dictionary<string, string> key2key, List<string>[] descs)
    {
        FieldInfo[] fields = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance);
        StringBuilder sb = new StringBuilder();
        List<string> names = new List<string>();
        foreach (FieldInfo field in fields)
        {
            string name = field.Name;
            string mapped;
            if (key2key != null && key2key.TryGetValue(name, out mapped))
            {
                name = mapped;
            }
            names.Add(name);
        }
        AppendRow(sb, names);
        if (descs != null)
        {
            foreach (List<string> desc in descs)
            {
                AppendRow(sb, desc);
            }
        }
        foreach (T data in datas)
        {
            List<string> cells = new List<string>();
            foreach (FieldInfo field in fields)
            {
                object value = field.GetValue(data);
                if (value == null)
                {
                    cells.Add(string.Empty);
                }
                else if (CsvReader.IsText(field.FieldType))
                {
                    cells.Add(Convert.ToString(value, CultureInfo.InvariantCulture));
                }
                else
                {
                    cells.Add(fastJSON.JSON.ToJSON(value));
                }
            }
            AppendRow(sb, cells);
        }
        return sb.ToString();
    }

    private static void AppendRow(StringBuilder sb, List<string> cells)
    {
        for (int i = 0; i < cells.Count; i++)
        {
            if (i > 0)
            {
                sb.Append(',');
            }
            string cell = cells[i] ?? string.Empty;
            if (cell.IndexOfAny(new[] { ',', '"', '\n', '\r' }) >= 0)
            {
                sb.Append('"').Append(cell.Replace("\"", "\"\"")).Append('"');
            }
            else
            {
                sb.Append(cell);
            }
        }
        sb.Append('\n');
    }
}
