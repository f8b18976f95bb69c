/*
 * Wraps a Unity WWW request that starts at construction: a GET for a URL alone, or a POST when a
 * form is given. It carries a status, error fields and a retry counter that callers increment.
 */
using UnityEngine;

public class MCSWWW : Object {
	public enum WWW_STATUS {
		requesting,
		ok,
		error
	}

	public WWW www;
	public WWW_STATUS wwwStatus;
	private int retryCnt = 0;
	public string err;
	public string err_code;

	public bool reportCriticalByEmail = false;

	public MCSWWW(string url) {
		this.retryCnt = 0;
		this.reportCriticalByEmail = false;

		this.www = new WWW(url);
	}
	/// <summary>
	/// reportCriticalByEmail keeps its field default of false here.
	/// </summary>
	public MCSWWW(string url, WWWForm form) {
		this.retryCnt = 0;
		
		this.www = new WWW(url, form);
	}

	public int RetryCnt { get { return this.retryCnt; } }
	public void setRetryCntIncrease() {
		this.retryCnt++;
	}
}
