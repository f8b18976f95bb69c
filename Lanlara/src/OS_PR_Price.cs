/*
 * One purchasable price entry, filled from server data by OS_Products.copyPrice, that can print
 * itself as JSON and format its completion time for display.
 */
using UnityEngine;
using System;
using Owl.Converter;
using System.Text;

[Serializable]
public class OS_PR_Price {
	public string pr_id;
	public int alarm_req_code;
	public string unit_id;

	public string category;
	public int level;

	public string buy_money_type;
	public int buy_price;
	public float complete_time;
	public string complete_money_type;
	public int complete_price;

	public override string ToString() {
		// The converter's utilities are set before every serialization.
		Converter.SetUtils(JsonMiniConverter.instance);
		return Converter.ToJson(this);
	}

	/// <summary>
	/// Adds complete_time seconds to now and subtracts now again to get a TimeSpan, showing days
	/// and hours only when they are nonzero. Example: 3725 seconds gives 01:02:05, with each number
	/// wrapped in bracketed colour markup.
	/// </summary>
	public string getFormattedCompleteTime() {
		StringBuilder sb = new StringBuilder();
		DateTime now = OSTimeManager.instance.UTCNow;
		TimeSpan diff = now.AddSeconds(complete_time).Subtract(now);
		if (diff.Days > 0) {
			sb.AppendFormat("[FFFF00]{0}[-]{1} ", diff.Days, TextManager.GetText("T__DAYS"));
		}
		if (diff.Hours > 0) {
			sb.AppendFormat("[FFFF00]{0:00}[-]:", diff.Hours);
		}
		sb.AppendFormat("[FFFF00]{0:00}[-]:[FFFF00]{1:00}[-]", diff.Minutes, diff.Seconds);
		return sb.ToString();
	}
}
