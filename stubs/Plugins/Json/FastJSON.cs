// Stand-in for fastJSON: JSON.Parse to plain objects and (de)serialization of objects, handed on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace fastJSON
{
    public static class JSON
    {
        // Objects become Dictionary<string, object>, arrays List<object>, numbers long or double.
        public static object Parse(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
                return Plain(JToken.ReadFrom(reader));
        }

        static object Plain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var dic = new Dictionary<string, object>();
                    foreach (JProperty p in ((JObject)token).Properties()) dic[p.Name] = Plain(p.Value);
                    return dic;
                case JTokenType.Array:
                    var list = new List<object>();
                    foreach (JToken item in (JArray)token) list.Add(Plain(item));
                    return list;
                case JTokenType.Integer:
                    object v = ((JValue)token).Value;
                    return v is long ? v : (object)(double)token;
                default:
                    return ((JValue)token).Value;
            }
        }

        public static T ToObject<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
        public static object ToObject(string json, Type type) { return JsonConvert.DeserializeObject(json, type); }
        /// <summary>
        /// This gives plain Newtonsoft output with no $type or $types entries, which fastJSON
        /// writes by default when its extensions are on.
        /// </summary>
        public static string ToJSON(object obj) { return JsonConvert.SerializeObject(obj); }
    }
}
