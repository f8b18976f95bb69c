// Stand-in for the Facebook SDK's MiniJSON Json: JSON text to Dictionary<string, object> / List<object> trees, parsed as Prime31's Json stand-in does.
namespace Facebook.MiniJSON
{
    public static class Json
    {
        /// <summary>Objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, numbers long or double; null when the text is not JSON.</summary>
        public static object Deserialize(string json)
        {
            return Prime31.Json.decode(json);
        }
    }
}
