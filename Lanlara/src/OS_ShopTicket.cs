/*
 * Holds inspector-set ticket packs, each a quantity priced in bills. buildData is empty here, so
 * the array is read as it stands.
 */
using UnityEngine;
using Owl.Converter;
using System;


public class OS_ShopTicket : MonoBehaviour, IMCSServerData
{
    public static OS_ShopTicket instance;

    public string server_key;
    public OS_GameData_ShopTicket[] shop_ticket;

    public void buildData()
    {
    }

    void Awake()
    {
        buildData();
    }
}

[Serializable]
public class OS_GameData_ShopTicket
{
    public int qty;
    public int price_in_bills;

    public override string ToString()
    {
        // Selects JsonMiniConverter before serialising the pack to JSON.
        Converter.SetUtils(JsonMiniConverter.instance);
        return Converter.ToJson<OS_GameData_ShopTicket>(this);
    }
}
