/*
 * Logs the build's server mode, sandbox, expansion and maintenance flags, and the login server,
 * once at Start.
 */
using System;
using UnityEngine;

public class BRANELOR_ProjectConfDebug : MonoBehaviour
{
	private void Start()
	{
		this.printBuildInfo();
	}

	private void printBuildInfo()
	{
		print("DEV_SERVER_MODE:" + AppConfig.DEV_SERVER_MODE);
		print("LIVE MODE STAGE:" + AppConfig.STAGE_SERVER_MODE);
		print("is Live Mode:" + BRANELORServerUtil.isLiveMode());
		print("isSandBox:" + AppConfig.isSandBox);
		print("use expansion:" + AppConfig.useExpansion);
		print("override maintenance:" + AppConfig.overrideMaintenance);
		// Removes a host suffix from the login server address before logging it.
		print("connect server:" + BRANELORServerUtil.instance._login_server.Replace("dynalias.com", string.Empty));
	}
}
