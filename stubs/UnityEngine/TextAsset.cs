// Stand-in for Unity's TextAsset: the text or bytes of a file under Resources.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            m_Bytes = bytes;
        }

        public string text
        {
            get { return new UTF8Encoding(false).GetString(m_Bytes).TrimStart('\uFEFF'); }
        }

        public byte[] bytes
        {
            get { return m_Bytes; }
        }

        public override string ToString()
        {
            return text;
        }
    }
}
