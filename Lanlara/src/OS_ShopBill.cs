/*
 * Holds bill-purchase price lists for each platform and indexes them in a Hashtable by platform
 * name. The lists come from the inspector at Awake, or from syncData. syncData rebuilds the array
 * from server rows, which are Hashtables with a platform and a value list of key, price, qty and
 * report_price strings, and then re-indexes it.
 */
using System.Collections;
using UnityEngine;
using Owl.Converter;
using System;


public class OS_ShopBill : MonoBehaviour, IMCSServerData
{

    Hashtable data;
    public static OS_ShopBill instance;

    public string server_key;
    public OS_GameData_ShopBill_key[] shop_bill;

    /// <summary>
    /// Hashtable.Add throws on a duplicate or null platform, so each platform may appear only once.
    /// </summary>
    public void buildData()
    {
        print("buildData OS_ShopBill");
        data = new Hashtable();
        foreach (OS_GameData_ShopBill_key o in shop_bill)
        {
            data.Add(o.platform, o);
        }
    }

    void Awake()
    {
        instance = this;
        buildData();
    }

    /// <summary>
    /// Replaces shop_bill entirely. Each qty string goes through int.Parse, which throws on missing
    /// or non-numeric text. The index is rebuilt only after every row has parsed.
    /// </summary>
    public void syncData(ArrayList serverData)
    {
        print("syncData OS_ShopBill (" + serverData.Count + ")");

        shop_bill = new OS_GameData_ShopBill_key[serverData.Count];

        for (int i = 0; i < serverData.Count; i++)
        {
            shop_bill[i] = new OS_GameData_ShopBill_key();

            shop_bill[i].platform = (serverData[i] as Hashtable)["platform"] as string;

            ArrayList aL = (serverData[i] as Hashtable)["value"] as ArrayList;

            shop_bill[i].value = new OS_GameData_ShopBill_value[aL.Count];
            
            for (int j = 0; j < aL.Count; j++)
            {
                shop_bill[i].value[j] = new OS_GameData_ShopBill_value();

                Hashtable h = aL[j] as Hashtable;

                shop_bill[i].value[j].key = h["key"] as string;
                shop_bill[i].value[j].price = h["price"] as string;
                shop_bill[i].value[j].qty = int.Parse(h["qty"] as string);
                shop_bill[i].value[j].report_price = h["report_price"] as string;
            }

        }

        buildData();
    }
    
}

[Serializable]
public class OS_GameData_ShopBill_key
{
    public string platform;
    public OS_GameData_ShopBill_value[] value;

    public override string ToString()
    {
        // Sets JsonMiniConverter as the converter's utility before serialising this entry to JSON.
        Converter.SetUtils(JsonMiniConverter.instance);
        return Converter.ToJson<OS_GameData_ShopBill_key>(this);
    }
}

[Serializable]
public class OS_GameData_ShopBill_value
{
    public string key;
    public int qty;
    public string price;
    public string report_price;

    public override string ToString()
    {
        Converter.SetUtils(JsonMiniConverter.instance);
        return Converter.ToJson<OS_GameData_ShopBill_value>(this);
    }
}
