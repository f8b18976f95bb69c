// Stand-in for Unity's Java bridge (AndroidJavaObject/Class/Proxy): no Java here, so each call is logged and answers the default value, or the answer of the Java class's stand-in.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    // A Java object. A call answers default(T), except that a Java object is answered with a new
    // stand-in for it, so calls can be chained as on a device.
    public class AndroidJavaObject : IDisposable
    {
        readonly string m_Description;
        readonly JavaClassStandIn m_StandIn;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_Description = className;
            m_StandIn = JavaClassStandIn.Find(className);
            Log("new " + className + Arguments(args));
        }

        internal AndroidJavaObject(string description, bool quiet)
        {
            m_Description = description;
            m_StandIn = JavaClassStandIn.Find(description);
        }

        // A Java object that a stand-in answered: calls go to that stand-in itself.
        internal AndroidJavaObject(JavaClassStandIn standIn)
        {
            m_Description = standIn.ClassName;
            m_StandIn = standIn;
        }

        public void Call(string methodName, params object[] args)
        {
            Log(m_Description + "." + methodName + Arguments(args));
            if (m_StandIn != null)
                m_StandIn.Call(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            string call = m_Description + "." + methodName + Arguments(args);
            Log(call);
            return Answer<T>(call, m_StandIn != null ? m_StandIn.Call(methodName, args) : null);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Call(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Call<T>(methodName, args);
        }

        public T GetStatic<T>(string fieldName)
        {
            string field = m_Description + "." + fieldName;
            Log("get " + field + " [static]");
            return Answer<T>(field, m_StandIn != null ? m_StandIn.Call(fieldName, null) : null);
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

        // The stand-in's answer (a stand-in itself answers as the Java object it is), else the default.
        T Answer<T>(string description, object answer)
        {
            JavaClassStandIn standIn = answer as JavaClassStandIn;
            if (standIn != null)
                return (T)(object)new AndroidJavaObject(standIn);
            if (answer is T)
                return (T)answer;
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

    // Not Unity API: the C# stand-in (in stubs/) for a Java class of a device plugin, one per class name. The
    // AndroidJavaObjects and AndroidJavaClasses of that name pass their calls, static or not, to it.
    public abstract class JavaClassStandIn
    {
        static Dictionary<string, JavaClassStandIn> s_ByName;

        public abstract string ClassName { get; }

        // The answer of a call (or of reading a static field): a value, a JavaClassStandIn for a Java object, or null.
        public abstract object Call(string methodName, object[] args);

        // A stand-in as the Java object that Java hands to C#, e.g. as the argument of a proxy's method.
        protected static AndroidJavaObject JavaObject(JavaClassStandIn standIn)
        {
            return new AndroidJavaObject(standIn);
        }

        // The stand-in for a class name: the subclasses found in the loaded assemblies and those they reference.
        protected internal static JavaClassStandIn Find(string className)
        {
            if (s_ByName == null)
            {
                s_ByName = new Dictionary<string, JavaClassStandIn>();
                List<Assembly> assemblies = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
                foreach (Assembly a in assemblies.ToArray())
                    foreach (AssemblyName r in a.GetReferencedAssemblies())
                        try { assemblies.Add(Assembly.Load(r)); } catch (Exception) { }
                foreach (Assembly a in assemblies)
                {
                    Type[] types;
                    try { types = a.GetTypes(); } catch (ReflectionTypeLoadException) { continue; }
                    foreach (Type t in types)
                        if (typeof(JavaClassStandIn).IsAssignableFrom(t) && !t.IsAbstract)
                        {
                            JavaClassStandIn standIn = (JavaClassStandIn)Activator.CreateInstance(t, true);
                            s_ByName[standIn.ClassName] = standIn;
                        }
                }
            }
            JavaClassStandIn found;
            return s_ByName.TryGetValue(className, out found) ? found : null;
        }
    }

    // A Java class, for its static members.
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true)
        {
        }
    }

    // A C# object that stands for an implementation of a Java interface; a Java class's stand-in calls it
    // through Invoke, as Java calls the interface.
    public class AndroidJavaProxy
    {
        readonly string m_JavaInterface;

        public AndroidJavaProxy(string javaInterface)
        {
            m_JavaInterface = javaInterface;
        }

        // As Unity does for a call from Java: the proxy's public method of that name and argument count is run.
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            int count = args != null ? args.Length : 0;
            foreach (MethodInfo method in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
                if (method.Name == methodName && method.GetParameters().Length == count)
                    return method.Invoke(this, args) as AndroidJavaObject;
            Console.WriteLine("[AndroidJava] " + m_JavaInterface + " has no method " + methodName);
            return null;
        }
    }
}
