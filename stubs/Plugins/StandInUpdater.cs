// Stand-in helper for the service stand-ins (no library of its own): a hidden MonoBehaviour that runs their callbacks on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class StandInUpdater : MonoBehaviour
{
    static StandInUpdater s_Instance;

    readonly List<KeyValuePair<int, Action>> m_Queued = new List<KeyValuePair<int, Action>>();

    // Runs the action during the first frame after the current one.
    internal static void NextFrame(Action action)
    {
        if (s_Instance == null)
        {
            GameObject go = new GameObject("StandInUpdater");
            go.hideFlags = HideFlags.HideAndDontSave;
            DontDestroyOnLoad(go);
            s_Instance = go.AddComponent<StandInUpdater>();
        }
        s_Instance.m_Queued.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
    }

    void Update()
    {
        int frame = Time.frameCount;
        List<Action> due = new List<Action>();
        for (int i = 0; i < m_Queued.Count; i++)
        {
            if (m_Queued[i].Key < frame)
            {
                due.Add(m_Queued[i].Value);
                m_Queued.RemoveAt(i);
                i--;
            }
        }
        foreach (Action action in due)
            action();
    }
}
