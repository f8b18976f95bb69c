// Stand-in for Prime31's Json: JSON text to Dictionary<string, object> / List<object> trees and on to typed objects, done by Newtonsoft.Json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Prime31
{
    public static class Json
    {
        /// <summary>Parses JSON text: objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, numbers long or double; null when the text is not JSON.</summary>
        public static object decode(string json)
        {
            if (json == null)
                return null;
            try
            {
                using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
                {
                    reader.DateParseHandling = DateParseHandling.None;
                    return ToTree(JToken.ReadFrom(reader));
                }
            }
            catch (JsonReaderException)
            {
                return null;
            }
        }

        /// <summary>The older name of decode.</summary>
        public static object jsonDecode(string json)
        {
            return decode(json);
        }

        /// <summary>Fills a new T from a decoded tree (or JSON text), matching keys to its field and property names.</summary>
        public static T decodeObject<T>(object jsonObject)
        {
            if (jsonObject is string)
                jsonObject = decode((string)jsonObject);
            if (jsonObject == null)
                return default(T);
            return JToken.FromObject(jsonObject).ToObject<T>();
        }

        private static object ToTree(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JProperty property in ((JObject)token).Properties())
                        dict[property.Name] = ToTree(property.Value);
                    return dict;
                case JTokenType.Array:
                    List<object> list = new List<object>();
                    foreach (JToken item in (JArray)token)
                        list.Add(ToTree(item));
                    return list;
                case JTokenType.Integer:
                    object value = ((JValue)token).Value;
                    return value is long ? value : (object)(double)token;
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
