// Stand-in for Unity's WWWForm: form fields sent url-encoded by a WWW POST.
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            m_Fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        internal HttpContent ToContent()
        {
            return new FormUrlEncodedContent(m_Fields);
        }
    }
}
