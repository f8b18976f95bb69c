/*
 * The string counterpart of the persistent int. It is loaded lazily from SecuredPlayerPrefs on
 * first read, defaulting to empty, and saved on each assignment.
 */
using UnityEngine;using System.Collections;using System;[Serializable]public class BRANELORPersistentString{	[SerializeField]	private string m_hval;	private bool restored = false;	[SerializeField]	public string DF_KEY;	
	public string val {
		get{
			if(restored==false){
				restore ();
				restored = true;
			}
			return m_hval;
		}
		set{
			m_hval = value;
			SecuredPlayerPrefs.SetString(DF_KEY,m_hval);
			SecuredPlayerPrefs.Save ();
		}
	}
	void restore(){
		m_hval = SecuredPlayerPrefs.GetString(DF_KEY,string.Empty);
	}
}
