// Stand-in for Unity's Java bridge (AndroidJavaObject/Class/Proxy): no Java here, so each call is logged and answers the default value.
using System;
using System.Text;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    // A Java object. A call answers default(T), except that a Java object is answered with a new
    // stand-in for it, so calls can be chained as on a device.
    public class AndroidJavaObject : IDisposable
    {
        readonly string m_Description;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_Description = className;
            Log("new " + className + Arguments(args));
        }

        internal AndroidJavaObject(string description, bool quiet)
        {
            m_Description = description;
        }

        public void Call(string methodName, params object[] args)
        {
            Log(m_Description + "." + methodName + Arguments(args));
        }

        public T Call<T>(string methodName, params object[] args)
        {
            string call = m_Description + "." + methodName + Arguments(args);
            Log(call);
            return Answer<T>(call);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Log(m_Description + "." + methodName + Arguments(args) + " [static]");
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            string call = m_Description + "." + methodName + Arguments(args);
            Log(call + " [static]");
            return Answer<T>(call);
        }

        public T GetStatic<T>(string fieldName)
        {
            string field = m_Description + "." + fieldName;
            Log("get " + field + " [static]");
            return Answer<T>(field);
        }

        public void Set<T>(string fieldName, T val)
        {
            Log("set " + m_Description + "." + fieldName + " = " + Describe(val));
        }

        public void Dispose()
        {
        }

        public override string ToString()
        {
            return m_Description;
        }

        static T Answer<T>(string description)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject("(" + description + ")", true);
            return default(T);
        }

        static void Log(string text)
        {
            Console.WriteLine("[AndroidJava] " + text);
        }

        static string Arguments(object[] args)
        {
            StringBuilder sb = new StringBuilder("(");
            if (args != null)
            {
                for (int i = 0; i < args.Length; i++)
                {
                    if (i > 0)
                        sb.Append(", ");
                    sb.Append(Describe(args[i]));
                }
            }
            return sb.Append(")").ToString();
        }

        static string Describe(object value)
        {
            if (value == null)
                return "null";
            if (value is string)
                return "\"" + value + "\"";
            if (value is bool)
                return (bool)value ? "true" : "false";
            if (value is IFormattable)
                return ((IFormattable)value).ToString(null, System.Globalization.CultureInfo.InvariantCulture);
            return value.ToString();
        }
    }

    // A Java class, for its static members.
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true)
        {
        }
    }

    // A C# object that stands for an implementation of a Java interface; Java never calls it here.
    public class AndroidJavaProxy
    {
        readonly string m_JavaInterface;

        public AndroidJavaProxy(string javaInterface)
        {
            m_JavaInterface = javaInterface;
        }
    }
}
