// Stand-in for NGUI's EventDelegate: a listener (a method of a script) held in the onClick/onChange lists of NGUI widgets.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();

    // A listener saved with a prefab: the script and the name of its method.
    public MonoBehaviour target;
    public string methodName;

    Callback mCallback;

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    // Calls the listener; one whose script has been destroyed is skipped.
    public void Execute()
    {
        if (mCallback != null)
        {
            MonoBehaviour owner = mCallback.Target as MonoBehaviour;
            if (mCallback.Target is MonoBehaviour && owner == null) return;
            mCallback();
            return;
        }
        if (target == null || string.IsNullOrEmpty(methodName)) return;
        for (System.Type type = target.GetType(); type != null; type = type.BaseType)
        {
            // A method with parameters gets the values saved with the listener; none are saved
            // here, so each parameter has its default value.
            MethodInfo method = null;
            foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (m.Name == methodName && System.Array.TrueForAll(m.GetParameters(), p => p.IsOptional) && (method == null || m.GetParameters().Length < method.GetParameters().Length))
                    method = m;
            if (method != null)
            {
                object[] args = System.Array.ConvertAll(method.GetParameters(), p => p.DefaultValue);
                object result = method.Invoke(target, args);
                // A listener written as a coroutine runs as one on its script.
                System.Collections.IEnumerator routine = result as System.Collections.IEnumerator;
                if (routine != null) target.StartCoroutine(routine);
                return;
            }
        }
        Debug.LogError("EventDelegate: " + target.GetType() + " has no method " + methodName);
    }

    // Calls every listener of the list, in order.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; ++i)
        {
            EventDelegate del = list[i];
            if (del != null) del.Execute();
        }
    }
}
