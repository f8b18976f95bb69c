// Stand-in for NGUI HUD Text's HUDText: keeps the texts it is given and drops each one when its stay time is over.
using System.Collections.Generic;
using UnityEngine;

public class HUDText : MonoBehaviour
{
    private class Entry
    {
        public string text;
        public Color color;
        public float until;
    }

    private readonly List<Entry> entries = new List<Entry>();

    /// <summary>Shows text in the colour c for stayDuration seconds.</summary>
    public void Add(object obj, Color c, float stayDuration)
    {
        Entry entry = new Entry();
        entry.text = obj == null ? string.Empty : obj.ToString();
        entry.color = c;
        entry.until = Time.time + stayDuration;
        entries.Add(entry);
    }

    private void Update()
    {
        entries.RemoveAll(e => Time.time >= e.until);
    }
}
