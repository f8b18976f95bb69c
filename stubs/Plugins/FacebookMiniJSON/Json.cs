// Stand-in for the Facebook SDK's MiniJSON Json: JSON text to Dictionary<string, object> / List<object> trees, parsed by Newtonsoft.Json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        /// <summary>Objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, numbers long or double; null when the text is not JSON.</summary>
        public static object Deserialize(string json)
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
