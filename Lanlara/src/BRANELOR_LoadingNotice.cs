/*
 * Singleton that holds loading-screen notices from syncData and returns a random one. When more
 * than one exists, the pick differs from the previous one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BRANELOR_LoadingNotice : MonoBehaviour
{
	public static BRANELOR_LoadingNotice instance;

	public List<string> loading_notices;

	private int last_picked = -1;

	public void Awake()
	{
        BRANELOR_LoadingNotice.instance = this;
		this.last_picked = -1;
		this.loading_notices = new List<string>();
	}

	public void syncData(ArrayList raw)
	{
		this.loading_notices.Clear();
		// Each entry is cast to string, so an element that is not a string throws
		// InvalidCastException.
		foreach (string item in raw)
		{
			this.loading_notices.Add(item);
		}
	}

	public string get_notice()
	{
		int count = this.loading_notices.Count;
		if (count == 0)
		{
			// Callers get null when no notices have been synced.
			return null;
		}
		int picked = UnityEngine.Random.Range(0, count);
		// With a single notice the loop is skipped, and that notice repeats every time.
		while (picked == this.last_picked && count > 1)
		{
			picked = UnityEngine.Random.Range(0, count);
		}
		this.last_picked = picked;
		return this.loading_notices[picked];
	}
}
