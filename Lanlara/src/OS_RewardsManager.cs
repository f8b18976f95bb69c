/*
 * Keeps reward definitions and the stage-to-reward mapping, from serialized data or from the
 * server, and builds lookup dictionaries over them. Awake sets the static instance and builds the
 * dictionaries at once. syncData replaces the lists from a server Hashtable and then rebuilds. The
 * dictionaries only reflect the lists after buildData runs, so callers depend on that order.
 * Rewards are looked up by pr_id, stage entries by level_id, and a reverse map gives each item id
 * the levels that grant it.
 */
using Owl.Converter;
using System;
using System.Collections;
using System.Collections.Generic;
using FullInspector;
using UnityEngine;

public class OS_RewardsManager : BaseBehavior<FullSerializerSerializer>, IMCSServerData {
	public string server_key;
	public List<OS_Reward> rewards;
	public List<OS_StageRewardMapInfo> stageRewardMapInfos;
	public Dictionary<string,OS_Reward> dicRewards;
	public Dictionary<string,OS_StageRewardMapInfo> dicStageRewardsMap;
	public Dictionary<string,OS_RewardStageMapInfo> dicRewardStageMap;

	public static OS_RewardsManager instance = null;
	void Awake(){
		base.Awake();
		instance = this;
		buildData();
	}

	/// <summary>
	/// Starts from empty dictionaries each time; a duplicate pr_id or level_id makes Dictionary.Add
	/// throw.
	/// </summary>
	public void buildData(){
		dicRewards = new Dictionary<string, OS_Reward>();
		dicStageRewardsMap = new Dictionary<string, OS_StageRewardMapInfo>();
		dicRewardStageMap = new Dictionary<string, OS_RewardStageMapInfo>();
		foreach( OS_Reward reward in rewards ){
			dicRewards.Add(reward.pr_id, reward);
		}
		foreach( OS_StageRewardMapInfo stagerewardMap in stageRewardMapInfos ){
			dicStageRewardsMap.Add(stagerewardMap.level_id, stagerewardMap);
		}

		// Inverts the stage map. If stage L1 lists items a and b and stage L2 lists a, the result
		// is a→[L1, L2] and b→[L1].
		foreach( OS_StageRewardMapInfo stageRewardMap in stageRewardMapInfos ){
			string level_id = stageRewardMap.level_id;
			foreach( string itemID in stageRewardMap.item_id ){
				if(! dicRewardStageMap.ContainsKey( itemID ) ){
					dicRewardStageMap.Add( itemID, new OS_RewardStageMapInfo() );
					dicRewardStageMap[itemID].item_id = itemID;
				}
				dicRewardStageMap[itemID].level_id.Add( level_id );
			}
		}
	}
	/// <summary>
	/// An unknown id logs an error and returns null rather than throwing.
	/// </summary>
	public OS_Reward getReward( string pr_id ){
		if( dicRewards.ContainsKey( pr_id ) ){
			return dicRewards[ pr_id ];
		}
		Debug.LogError( "key :" + pr_id + " not found" );
		return null;
	}
	/// <summary>
	/// Linear search over the list; returns null when no reward has that item code.
	/// </summary>
	public OS_Reward  getRewardByItemCode( string itemCode ){
		return rewards.Find(
			delegate(OS_Reward reward) {
				return reward.item_code.Equals( itemCode );
			}
		);
	}
	public void syncData(Hashtable serverLevel){
		if( serverLevel.ContainsKey( server_key ) )
		{
			object obj = serverLevel[server_key];
			// The server value is either an ArrayList or a Hashtable wrapping one under
			// "$content"; if that cast fails, obj becomes null and the error below is logged.
			if( obj.GetType() != typeof(ArrayList) )
			{
				obj = ((serverLevel[server_key] as Hashtable)["$content"] as ArrayList);
			}
			if( obj != null )
			{
				
				
				rewards = BRANELORSysUtil.loadObjects<OS_Reward>( rewards, obj as ArrayList );
			}else{
				Debug.LogError( "cant sync:" + this );
			}
		}
		// The stage map is cleared and rebuilt entirely from the server entries, each giving a
		// level_id and its item_id list.
		if( serverLevel.ContainsKey("stage_reward_map") ){
			stageRewardMapInfos.Clear();
			foreach( Hashtable h in (serverLevel["stage_reward_map"] as Hashtable)["$content"] as ArrayList ){
				OS_StageRewardMapInfo tmp = new OS_StageRewardMapInfo();
				tmp.item_id = new List<string>();
				tmp.level_id = h["level_id"] as string;
				foreach( string itemCode in h["item_id"] as ArrayList ){
					tmp.item_id.Add( itemCode );
				}
				stageRewardMapInfos.Add( tmp );
			}

		}
		// Runs after every sync so the dictionaries match the new lists.
		buildData();
	}
	public OS_Reward.REWARDS_TYPE RewardType(string type_str )
	{
		// Enum.Parse is case-sensitive and throws on a name that is not a REWARDS_TYPE member.
		return (OS_Reward.REWARDS_TYPE)System.Enum.Parse(typeof(OS_Reward.REWARDS_TYPE),type_str);
	}
	
	public override string ToString(){
		Owl.Converter.Converter.SetUtils( JsonMiniConverter.instance );
		return Owl.Converter.Converter.ToJson<OS_RewardsManager>( this );
	}
}
