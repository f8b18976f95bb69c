// Stand-in for Owl.Converter's JsonMiniConverter: the JSON writer (public fields only, enums by name), done by Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace Owl.Converter
{
    public class JsonMiniConverter
    {
        public static readonly JsonMiniConverter instance = new JsonMiniConverter();

        private readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new PublicFieldsResolver(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Converters = { new StringEnumConverter() }
        };

        internal string Encode(object obj)
        {
            return JsonConvert.SerializeObject(obj, settings);
        }

        // Writes an object's public instance fields only, as a Unity serializer would, never its properties
        // (so a component's gameObject, transform and the like are left out).
        private class PublicFieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return new List<MemberInfo>(objectType.GetFields(BindingFlags.Public | BindingFlags.Instance));
            }
        }
    }
}
