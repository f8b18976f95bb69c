/*
 * Serializable record of a player's name and experience value.
 */
using UnityEngine;
using System;

[Serializable]
public class OS_PD_PlayerLevel  {
	public string playerName;
	public float exp;
}
