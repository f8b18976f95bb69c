/*
 * Shows a cached Chartboost interstitial once the home screen finishes loading. OnEnable
 * subscribes to the scene, game-start and home-load events plus the SDK cache callback, OnDisable
 * removes the same handlers, and Start asks the SDK to cache an ad at the default location.
 */
using UnityEngine;
using ChartboostSDK;

public class BRANELORChartboostManager : MonoBehaviour {
	public void OnEnable()
	{
		LoadSceneManager.onSceneLoadComplete += OnSceneLoad;
		LanteZoManager.OnNewGameWillStart += new System.Action( OnGameWillStart );
		KakaoLBManager.OnHomeLoadComplete += OnHomeLoadComplete;

		ChartboostSDK.Chartboost.didCacheInterstitial += didCacheInterstitial;
	}

	void OnHomeLoadComplete()
	{
		ShowIfAvailable();
	}

	void OnGameWillStart()
	{
	}

	void OnSceneLoad()
	{
	}

	void didCacheInterstitial( CBLocation location )
	{
		print( "!chartboost didCacheInterstitial: " + location );
	}

	void Start()
	{
	
		print( "!chartboost hasInterstitial 1 :" + ChartboostSDK.Chartboost.hasInterstitial(CBLocation.Default));
		// Logging around the cache request shows availability before and after it, while later
		// completion is reported through didCacheInterstitial.
		ChartboostSDK.Chartboost.cacheInterstitial(CBLocation.Default);
		print( "!chartboost hasInterstitial 2 :" + ChartboostSDK.Chartboost.hasInterstitial(CBLocation.Default));
	}

	public void OnDisable()
	{
		LoadSceneManager.onSceneLoadComplete -= OnSceneLoad;
		LanteZoManager.OnNewGameWillStart -= OnGameWillStart;
		KakaoLBManager.OnHomeLoadComplete -= OnHomeLoadComplete;

		ChartboostSDK.Chartboost.didCacheInterstitial -= didCacheInterstitial;
	}


	private void ShowIfAvailable()
	{
		print ("!chartboos hasInterstitial :" + ChartboostSDK.Chartboost.hasInterstitial(CBLocation.Default));
		// When no ad is cached, nothing is shown.
		if( ChartboostSDK.Chartboost.hasInterstitial(CBLocation.Default) )
		{
			ChartboostSDK.Chartboost.showInterstitial(CBLocation.Default);
		}
	}	
}
