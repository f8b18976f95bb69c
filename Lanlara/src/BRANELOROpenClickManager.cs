/*
 * Requests and shows an OpenClikManager interstitial. A request is made on Start, after each scene
 * load and after Hide. A home-load event shows the ad if it is ready, but only the first time.
 * OnEnable and OnDisable add and remove the event handlers in matching pairs.
 */
using UnityEngine;
using DorroRix;

using System;
public class BRANELOROpenClickManager : MonoSingletonBase<BRANELOROpenClickManager>
{
	/// <summary>
	/// Set to 1 after the first show and never reset here, so later home loads show nothing.
	/// </summary>
	int opendOnce = 0;
	public void OnEnable()
	{
		LoadSceneManager.onSceneLoadComplete += OnSceneLoad;
		LanteZoManager.OnNewGameWillStart += new System.Action( OnGameWillStart );
		KakaoLBManager.OnHomeLoadComplete += OnHomeLoadComplete;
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
		Request();
	}

	public void OnDisable()
	{
		LoadSceneManager.onSceneLoadComplete -= OnSceneLoad;
		LanteZoManager.OnNewGameWillStart -= OnGameWillStart;
		KakaoLBManager.OnHomeLoadComplete -= OnHomeLoadComplete;
	}

	public void Start()
	{
		Request();
	}

	public  void Request()
	{
		print ("BRANELOROpenClickManager request");
		// The request is skipped when the manager is missing or an ad is already ready.
		if (OpenClikManager.instance != null && OpenClikManager.instance.IsAdReady == false)
			OpenClikManager.instance.Request (OpenClikManager.AdType.Interstitial);
		
	}

	public void ShowIfAvailable()
	{
		print ("BRANELOROpenClickManager try show");
		if (opendOnce == 0 && OpenClikManager.instance != null && OpenClikManager.instance.IsAdReady) {
			print ("ready -show");
			opendOnce = 1;
			OpenClikManager.instance.Show(OpenClikManager.AdType.Interstitial);
		}

	}

	public void Hide()
	{
		print ("BRANELOROpenClickManager hide");
		if (OpenClikManager.instance != null) {
			OpenClikManager.instance.Hide ();
			Request ();
		}
	
	}
}
