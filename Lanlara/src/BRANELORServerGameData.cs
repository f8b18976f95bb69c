/*
 * Base for singletons that read one keyed section, named by gameDataKey, from a server response
 * Hashtable. One loadData overload fills a list with a new object per Hashtable in that section's
 * ArrayList; the other fills a given object from a Hashtable. Both copy fields through
 * BRANELORSysUtil.loadField. syncData keeps the raw table and returns false unless overridden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DorroRix;

public class BRANELORServerGameData<T> : MonoSingletonBase<T> where T : class
{
    public string gameDataKey;
    public Hashtable rawTable;

    public bool canLoad(Hashtable serverData)
    {
        return serverData.ContainsKey(gameDataKey);
    }

    public virtual bool syncData(Hashtable serverData)
    {
        rawTable = serverData;

        return false;
    }

    public virtual bool loadData<T2>(Hashtable serverData, List<T2> lists) where T2 : class, new() 
    {
        // The list is emptied even when the key is missing, so a false return leaves it empty; a
        // value that is not an ArrayList leaves values null, and the foreach then throws.
        lists.Clear();
        if (canLoad(serverData))
        {
            var values = serverData[gameDataKey] as ArrayList;
            foreach (Hashtable item in values)
            {
                var obj = new T2();
                BRANELORSysUtil.loadField(obj, item);
                lists.Add(obj);
            }

            return true;
        }
        else
            return false;
    }

    public virtual bool loadData<T2>(Hashtable serverData, T2 obj) where T2 : class, new()
    {
        if (canLoad(serverData))
        {
            var hash = serverData[gameDataKey] as Hashtable;

            BRANELORSysUtil.loadField(obj, hash);

            return true;
        }
        else
            return false;
    }

}
