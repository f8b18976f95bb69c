/*
 * Holds timed bonus events keyed by string, each with a percentage value, a title and a daily UTC
 * hour window. syncData rebuilds the lookup from raw Hashtable rows and raises OnSpotEventUpdated.
 * The getters then answer by key, returning 0, a placeholder title, false or DateTime.MinValue for
 * unknown keys. Validity and end time both use the UTC hour from OSTimeManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[System.Serializable]
public class OS_SpotEvent { 
	public float extra_percent_value;
	public string key;
	public string title;
	public BRANELORFloatNumber _extra_percent_value;
	public float start_hour;
	public float end_hour;
}


public class OS_SpotEventManager : MonoBehaviour {

	public List<OS_SpotEvent> _events;
	private Hashtable events;

	public static OS_SpotEventManager instance;

	public static event System.Action OnSpotEventUpdated;

	void Awake(){
		instance = this;
		_events = new List<OS_SpotEvent> ();
		events = new Hashtable ();
	}

	public float getSpotEventValue(string key) {
		if (events.ContainsKey (key)) {
			// The value is read back through the BRANELORFloatNumber wrapper filled in syncData,
			// not from the plain extra_percent_value field.
			return (events[key] as OS_SpotEvent)._extra_percent_value.Hidden();
		}
		return 0;
	}

	public string getSpotEventTitle(string key) {
		if (events.ContainsKey (key)) {
			return (events[key] as OS_SpotEvent).title;
		}
		return "NOT_DEFINED_SPOT_EVENT";
	}

	public bool isEventValid(string key) {
		if (events.ContainsKey (key)) {
			int hc = DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow.Hour;
			OS_SpotEvent e = (events [key] as OS_SpotEvent);
			// The window includes start_hour and excludes end_hour, both truncated to int. With
			// start 18 and end 21, UTC hours 18, 19 and 20 are valid and 21 is not.
			return (hc >= (int)e.start_hour) && (hc < (int)e.end_hour);
		}
		return false;
	}

	public DateTime getEndHour(string key) {
		if (events.ContainsKey (key)) {
			DateTime d = DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow;
			OS_SpotEvent e = (events [key] as OS_SpotEvent);
			// Builds today's UTC date with end_hour at minute zero; an end_hour of 24 becomes
			// 23:59:59 on the same day instead.
			string iso_str = string.Format("{0}-{1}-{2} {3}:{4}:{5}",d.Year,d.Month,d.Day,e.end_hour,"00","00");
			if (e.end_hour == 24) {
				iso_str = string.Format("{0}-{1}-{2} 23:59:59",d.Year,d.Month,d.Day);
			}
			return Convert.ToDateTime (iso_str);
		}
		return DateTime.MinValue;
	}

	public float getSpotEventValueEffective(string key) {
		if (isEventValid (key)) {
			return getSpotEventValue (key);
		}
		return 0;
	}

	public void syncData(ArrayList raw) {
		events.Clear ();
		foreach (Hashtable b_item in raw) {
			OS_SpotEvent item = new OS_SpotEvent ();
			item._extra_percent_value = new BRANELORFloatNumber ();

			item.key = b_item["key"] as string;
			// Every numeric field arrives as a string and is parsed with the invariant culture, so
			// "12.5" reads the same under any device locale.
			item.extra_percent_value = float.Parse(b_item["extra_percent"] as string, System.Globalization.CultureInfo.InvariantCulture);
			item.title = b_item["title"] as string;
			item.start_hour = float.Parse(b_item["start_hour"] as string, System.Globalization.CultureInfo.InvariantCulture);
			item.end_hour = float.Parse(b_item["end_hour"] as string, System.Globalization.CultureInfo.InvariantCulture);

			item._extra_percent_value = new BRANELORFloatNumber ();
			item._extra_percent_value.setValue (item.extra_percent_value);

			_events.Add (item);
			// Hashtable.Add throws if two rows share a key.
			events.Add (item.key,item);
		}

		if (OnSpotEventUpdated != null) {
			OnSpotEventUpdated ();
		}
	}
}
