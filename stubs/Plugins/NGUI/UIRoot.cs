// Stand-in for NGUI's UIRoot: the top of a UI hierarchy; Broadcast sends a message through every active root.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    static readonly List<UIRoot> list = new List<UIRoot>();

    protected void OnEnable()
    {
        list.Add(this);
    }

    protected void OnDisable()
    {
        list.Remove(this);
    }

    // Calls funcName on every script of every UI hierarchy (receivers are optional).
    public static void Broadcast(string funcName)
    {
        list.RemoveAll(r => r == null); // destroyed without being disabled
        foreach (UIRoot root in list.ToArray())
        {
            root.BroadcastMessage(funcName, SendMessageOptions.DontRequireReceiver);
        }
    }
}
