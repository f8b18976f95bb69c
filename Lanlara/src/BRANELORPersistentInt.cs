/*
 * An int persisted through SecuredPlayerPrefs under DF_KEY. It is loaded lazily on first read,
 * defaulting to 0, and written and saved on every assignment.
 */
using UnityEngine;using System.Collections;using System;[Serializable]public class BRANELORPersistentInt{	[SerializeField]	private int m_hval;	private bool restored = false;	[SerializeField]	public string DF_KEY;	
	public int val {
		get{
			if(restored==false){
				restore ();
				restored=true;
			}
			return m_hval;
		}
		set{
			m_hval = value;
			SecuredPlayerPrefs.SetInt(DF_KEY,m_hval);
			SecuredPlayerPrefs.Save ();
		}
	}

	void restore(){
		m_hval = SecuredPlayerPrefs.GetInt(DF_KEY,0);
	}
}
