/*
 * Loads per-app server and key settings from a ScriptableObject asset in Resources and exposes the
 * server addresses through static properties. The asset is loaded on first access and cached.
 */
using UnityEngine;

public class DorroRixConfig : ScriptableObject 
{
	public string app_id;

	public string sig_key;
	public string dev_server;
	public string stage_server;
	public string live_server;
	public string encrypt_key;
	public string encrypt_iv;
	public string GooglePlayPublicKey;

	public string OneSignal_app_id_ios;
	public string OneSignal_app_id_android;
}

public class DorroRixSettings 
{
	static DorroRixConfig _config;
	public static DorroRixConfig config
	{
		get
		{
			// If no asset is found, _config stays null and the load is tried again on the next
			// access.
			if(_config == null)
			{
				_config = (DorroRixConfig)Resources.Load(configFileName);
			}
			
			return _config;
		}
	}

	/// <summary>
	/// For example, a config_name of X loads the asset named DorroRixConfig_X.
	/// </summary>
	public static string configFileName { get { return "DorroRixConfig_" + AppConfig.config_name; } }

	public static string releaseServer
	{
		get{ return config.live_server;}
	}

	public static string devServer
	{
		get{ return config.dev_server;}
	}

	/// <summary>
	/// Logins always use the live server, whatever devServer holds.
	/// </summary>
	public static string loginServer
	{
		get
		{ 
			return releaseServer;
		}
	}


}
