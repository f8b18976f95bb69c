/*
 * Stores an int together with the date it was saved, and reads it back as 0 on any later day, so
 * it counts per day.
 */
using UnityEngine;using System.Collections;using System;using System.Collections.Generic;

[Serializable]public class BRANELORDailyPersistentInt{	[SerializeField]	private int m_hval;	private bool restored = false;	[SerializeField]	string DF_KEY;	
	public int val {		get{			if(restored==false){				restore ();				restored=true;			}			return m_hval;		}		set{			m_hval = value;			EPlayerPrefs.SetInt(DF_KEY,m_hval);			PlayerPrefs.SetString(DF_KEY+"_DATE",BRANELORSysUtil.todayStr());			PlayerPrefs.Save ();			EPlayerPrefs.Save ();		}	}

	void restore(){
		// The stored date text is compared with todayStr; any mismatch, including a missing date,
		// gives 0.
		if(PlayerPrefs.GetString(DF_KEY+"_DATE").Equals(BRANELORSysUtil.todayStr())){
			m_hval = EPlayerPrefs.GetInt(DF_KEY,0);
		}else{
			m_hval = 0;
		}
	}
}
