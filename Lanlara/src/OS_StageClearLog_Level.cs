/*
 * Serializable clear record for one level: its rank, best score and clear count.
 */
using UnityEngine;
using System;

[Serializable]
public class OS_StageClearLog_Level {
	public string level_id;
	public int clear_rank;
	public int best_score;
	public int clear_cnt;
}
