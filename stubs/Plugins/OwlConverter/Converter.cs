// Stand-in for Owl.Converter's Converter: turns an object's public fields into a JSON string through the converter set with SetUtils.
using System;

namespace Owl.Converter
{
    public static class Converter
    {
        private static JsonMiniConverter utils;

        public static void SetUtils(JsonMiniConverter converterUtils)
        {
            utils = converterUtils;
        }

        /// <summary>The JSON text of obj: its public fields, nested objects, lists and dictionaries.</summary>
        public static string ToJson<T>(T obj)
        {
            if (utils == null)
                throw new InvalidOperationException("Owl.Converter: call Converter.SetUtils before ToJson");
            return utils.Encode(obj);
        }
    }
}
