/*
 * Keeps a singleton table of item drop rates, built in Awake from the list set in the inspector
 * and keyed by item name. syncData overwrites the rates with string values from a Hashtable, and
 * getDropRate returns 0 for any name not in the table.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class OS_ItemDrop
{
    public string item;
    public float drop_rate;

    public OS_ItemDrop()
    {}
}

public class OS_PickupDropChanceManager : MonoBehaviour {
    public static OS_PickupDropChanceManager instance;
    public List<OS_ItemDrop> items;
    Hashtable _items;

    void Awake()
    {
        instance = this;
        build();
    }

    void build()
    {
        _items  = new Hashtable();
        foreach (OS_ItemDrop t in items) {
            // Hashtable.Add throws on a duplicate item name, so every name in the list must be
            // unique.
            _items.Add(t.item, t);
        }
    }

    public void syncData(Hashtable t)
    {
        // Every key must already be in the table, or the lookup yields null and the assignment
        // throws. Values are parsed with the invariant culture, so "0.25" reads as 0.25 on any
        // device locale.
        foreach (string k in t.Keys) {
            (_items[k] as OS_ItemDrop).drop_rate = float.Parse(t[k] as string, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public float getDropRate(string key)
    {
        // The Hashtable indexer returns null for a missing key, which this maps to a rate of 0.
        OS_ItemDrop itemDrop = (_items[key] as OS_ItemDrop);
        return itemDrop != null ? itemDrop.drop_rate : 0f;
    }

    
}
