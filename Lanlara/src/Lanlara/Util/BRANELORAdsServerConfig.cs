/*
 * Applies server-sent ad weights to child placements: syncData decodes the config when the payload
 * contains its key, then matches each placement by GUID and sets its weight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DorroRix;
namespace Lanlara.Util
{
	[Serializable]
	public class AdsPlacmentInfo
	{
		public string description;
		public string placement_guid;
		public float weight;
		public float weight_android;
		public float weight_ios;
	}

	[Serializable]
	public class AdsPlacments
	{
		public List<AdsPlacmentInfo> BRANELORAdsConfig;
	}
        
	public class BRANELORAdsServerConfig : MonoSingletonBase<BRANELORAdsServerConfig>
	{
		public AdsPlacments config;

		public void syncData (object server_data)
		{
			// The cast throws when server_data is not a dictionary keyed by strings.
			Dictionary<string, object> dic = (Dictionary<string, object>)server_data;		
			if (dic.ContainsKey ("BRANELORAdsConfig")) {

				config = 
                    Prime31.Json.decodeObject<AdsPlacments> (server_data);
            
			}
			// This loop uses whatever config holds, including a config from an earlier call when
			// this payload lacked the key.
			PlacementBase[] ps = GetComponentsInChildren<PlacementBase> ();
			foreach (PlacementBase p in ps) {
				PlacementBase lambda_p = p;
				// Find runs the predicate right away; a placement with no matching GUID keeps its
				// current weight.
				AdsPlacmentInfo info = config.BRANELORAdsConfig.Find (x => x.placement_guid.Equals (lambda_p.PlacementGUID));
            
				if (info != null) {
                    
					// The base weight is applied first. The live version then overwrites it with
					// weight_ios on iOS and weight_android elsewhere.
					p.setWeight (info.weight);
					if (GameProgressManager.GetInstance ().isLivedVersion ()) {
						p.setWeight (Application.platform == RuntimePlatform.IPhonePlayer ? info.weight_ios : info.weight_android);
					} else {
						print(" --------------- skip weight: n l");
					}
					print ("weight adjusted: " + p.weight + " <- " + p.PlacementGUID);
				}
			}
		}
	}
}
