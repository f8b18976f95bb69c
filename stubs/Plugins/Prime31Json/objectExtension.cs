// Stand-in for Prime31's object extension: reads a key out of a decoded JSON object.
using System.Collections;

namespace Prime31
{
    public static class objectExtension
    {
        /// <summary>The value under key when self is a decoded JSON object (a dictionary), else null.</summary>
        public static object getObject(this object self, string key)
        {
            IDictionary dict = self as IDictionary;
            return dict != null && dict.Contains(key) ? dict[key] : null;
        }
    }
}
