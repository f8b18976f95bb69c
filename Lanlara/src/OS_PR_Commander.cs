/*
 * Serializable price record for one commander: buy and completion money types, base and final
 * prices and times, and one price entry per special level. OS_Products indexes those entries by
 * target level.
 */
using UnityEngine;
using System;

[Serializable]
public class OS_PR_Commander  {
	public string commander_id;

	public MONEY_TYPE buy_money_type;
	public int buy_price;
	public int buy_price_final;

	public MONEY_TYPE complete_money_type;
	public int complete_price;
	public int complete_price_final;

	public float complete_time;
	public float complete_time_final;
    public OS_PR_Price[] special_level_prices;
}
