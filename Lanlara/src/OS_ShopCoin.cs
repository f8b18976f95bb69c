/*
 * Holds inspector-set coin packs, each a quantity priced in bills. buildData does nothing, so no
 * lookup table is built.
 */
using UnityEngine;
using Owl.Converter;
using System;


public class OS_ShopCoin : MonoBehaviour, IMCSServerData
{
    public string server_key;
    public OS_GameData_ShopCoin[] shop_coin;

    public void buildData()
    {
    }

    void Awake()
    {
        buildData();
    }
}

[Serializable]
public class OS_GameData_ShopCoin
{
    public int qty;
    public int price_in_bills;

    public override string ToString()
    {
        // Converts the pack to JSON through the converter after setting JsonMiniConverter.
        Converter.SetUtils(JsonMiniConverter.instance);
        return Converter.ToJson<OS_GameData_ShopCoin>(this);
    }
}
