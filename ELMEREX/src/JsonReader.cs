/*
 * Loads a UTF-8 JSON file whose root is an array of objects, and turns each object into a new T by
 * using reflection to set the fields whose names match its keys. Fields of primitive, string or
 * enum type are converted from the value's text through a TypeDescriptor converter. Fields of any
 * other type are built by serializing the value back to JSON and deserializing it into the field
 * type with fastJSON. The result has one entry per array element, in file order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text;
/// <summary>
/// 读取json文件
/// </summary>
public sealed class JsonReader
{
    /// <summary>
    /// 解析成表
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="path"></param>
    /// <returns></returns>
    public static List<T> ReadJsonTable<T>(string path) where T : new()
    {
        List<T> tables = new List<T>();

        string allText = File.ReadAllText(path, Encoding.UTF8);

        object obj = fastJSON.JSON.Parse(allText);

        List<object> docinModel = obj as List<object>;
        // A root that is not an array returns null rather than an empty list, so callers must
        // check for null.
        if (docinModel == null)
        {
            return null;
        }

        for (int i = 0; i < docinModel.Count; i++)
        {
            T mode = new T();
            Dictionary<string, object> model = docinModel[i] as Dictionary<string, object>;
            foreach (KeyValuePair<string, object> keyval in model)
            {
                // Keys with no matching field, null values and values whose text is empty are
                // skipped, and those fields keep their defaults.
                FieldInfo fi = mode.GetType().GetField(keyval.Key);
                if (fi != null && keyval.Value != null)
                {
                    string modelStr = keyval.Value.ToString();

                    if (!string.IsNullOrEmpty(modelStr))
                    {
                        try
                        {
                            //采用非运行反射 如果是基础类型，string和枚举直接反射
                            if (fi.FieldType.IsPrimitive || fi.FieldType == typeof(string) || fi.FieldType.IsEnum)
                            {
                                //如果是字符窜字段，但值不是字符串，则转为json字符串
                                if (fi.FieldType == typeof(string) && keyval.Value.GetType() != typeof(string))
                                {
                                    modelStr = fastJSON.JSON.ToJSON(keyval.Value);
                                }

                                object val = TypeDescriptor.GetConverter(fi.FieldType).ConvertFrom(modelStr);

                                if (fi.FieldType == typeof(string))
                                {
                                    string str = (string)val;
                                    // A literal backslash followed by n becomes a real line break,
                                    // so the text a\nb is split across two lines.
                                    str = str.Replace("\\n", "\n");
                                    fi.SetValue(mode, str);
                                }
                                else
                                {
                                    fi.SetValue(mode, val);
                                }
                            }
                            //复合类型通过json反射转换成相应的对象赋值
                            else
                            {
                                string value = fastJSON.JSON.ToJSON(keyval.Value);
                                // When the value is a JSON string, its surrounding quotes are
                                // removed, so the inner text itself is parsed as the field's JSON.
                                if (value.StartsWith("\""))
                                {
                                    value = value.Substring(1, value.Length - 2);
                                }

                                object val = fastJSON.JSON.ToObject(value, fi.FieldType);
                                fi.SetValue(mode, val);
                            }
                        }
                        catch (Exception)
                        {
                        }

                    }
                }
            }
            // Any conversion exception is caught, so a field that fails to convert keeps its
            // default and the row is still added.
            tables.Add(mode);

        }

        return tables;
    }

}
