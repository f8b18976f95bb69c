/*
 * Indexes extra-bill offers by platform in a Hashtable when Awake runs. Each offer carries
 * original and extra quantities, a price, a report price, a title, a body, a popup duration and an
 * enabled flag. Unlike OS_ShopBill, this class has no server sync, so the data comes only from the
 * inspector.
 */
using System.Collections;
using UnityEngine;
using Owl.Converter;
using System;


public class OS_ShopBillExtra : MonoBehaviour, IMCSServerData
{
    Hashtable data;

    public string server_key;
    public OS_GameData_ShopBillExtra_key[] shop_bill;
    /// <summary>
    /// A duplicate or null platform makes Hashtable.Add throw.
    /// </summary>
    public void buildData()
    {
        data = new Hashtable();
        foreach (OS_GameData_ShopBillExtra_key o in shop_bill)
        {
            data.Add(o.platform, o);
        }
    }

    void Awake()
    {
        buildData();
    }

    void Start()
    {

    }

    void Update()
    {

    }
}

[Serializable]
public class OS_GameData_ShopBillExtra_key
{
    public string platform;
    public OS_GameData_ShopBillExtra_value[] value;

    public override string ToString()
    {
        // Sets JsonMiniConverter before converting to JSON.
        Converter.SetUtils(JsonMiniConverter.instance);
        return Converter.ToJson<OS_GameData_ShopBillExtra_key>(this);
    }
}

[Serializable]
public class OS_GameData_ShopBillExtra_value
{
    public string body;
    public int enabled;
    public string key_index;
    public string popup_duration;
    public string price;
    public int qty_extra;
    public int qty_original;
    public string report_price;
    public string title;

    public override string ToString()
    {
        Converter.SetUtils(JsonMiniConverter.instance);
        return Converter.ToJson<OS_GameData_ShopBillExtra_value>(this);
    }
}
