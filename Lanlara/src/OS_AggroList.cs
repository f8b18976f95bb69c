/*
 * Collects threat per attacking unit so a unit can pick the strongest live attacker to fight. A
 * dictionary gives lookup by attacker and a list holds the same OS_Aggro objects, so adding threat
 * to an entry updates both views at once.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class OS_AggroList{
	/// <summary>
	/// Mirrors the dictionary's entries in insertion order, because Unity serializes lists but not
	/// dictionaries.
	/// </summary>
	public List<OS_Aggro> aggros;
	Dictionary<OS_LifeMover, OS_Aggro> _aggros;
	public OS_AggroList(){
		_aggros = new Dictionary<OS_LifeMover, OS_Aggro>();
		aggros = new List<OS_Aggro>();
	}
	
	public void add(OS_LifeMover m, float threat){
		if(_aggros.ContainsKey(m)){
			_aggros[m].threat += threat;
		}
		else{
			_aggros.Add(m, new OS_Aggro(m, threat));
			aggros.Add(_aggros[m]);
		}
	}
	
	
	/// <summary>
	/// Picks the highest threat among targets that still exist and are active; on a tie, the
	/// earlier entry wins, and it returns null if none qualify.
	/// </summary>
	public OS_LifeMover getAttackTarget(){
		float f = float.NegativeInfinity;
		OS_LifeMover t = null;
		foreach(OS_Aggro a in _aggros.Values){
			if(a.threat > f && a.target != null && a.target.gameObject.activeInHierarchy){
				f = a.threat;
				t = a.target;
			}
		}
		return t;
	}
	
	/// <summary>
	/// Switches when the current target has no entry; otherwise only when the new attacker is live,
	/// active and has strictly more threat, e.g. 12 over 10.
	/// </summary>
	public bool shouldChangeAttackTarget(OS_LifeMover currentTarget, OS_LifeMover newAttacker){
		if(!_aggros.ContainsKey(currentTarget)){
			return true;
		}
		
		if(_aggros.ContainsKey(currentTarget) && _aggros.ContainsKey(newAttacker)){
			if(_aggros[newAttacker].target != null && _aggros[currentTarget].target != null && 
				_aggros[newAttacker].target.gameObject.activeInHierarchy &&
				_aggros[currentTarget].target.gameObject.activeInHierarchy &&
				(_aggros[newAttacker].threat > _aggros[currentTarget].threat)){
				return true;
			}
		}
		return false;
	}
}
