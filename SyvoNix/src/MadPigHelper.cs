using UnityEngine;
using SyvoNix;

/// <summary>
/// The game's side of the Mad ad SDK (Mad101_SDK): sets it up once with the app id and the
/// screen orientation, then shows and removes its banners, full banners and video ads.
/// </summary>
public static class MadPigHelper
{
	/// <summary>
	/// What a placement shows: a banner at the top, centre or bottom of the screen, a full
	/// banner or a video ad.
	/// </summary>
	public enum AdType
	{
		TopBanner,
		CenterBanner,
		BottomBanner,
		VerticalFullBanner,
		HorizontalFullBanner,
		VerticalVideoBanner,
		HorizontalVideoBanner
	}

	/// <summary>
	/// Where a centre banner sits across the screen; top and bottom banners take the full width.
	/// </summary>
	public enum AlignOption
	{
		Left,
		Center,
		Right
	}

	// The SDK's standard banner size, in density-independent pixels (160 of them to the inch).
	private const float kBannerWidthDp = 320f;
	private const float kBannerHeightDp = 50f;

	/// <summary>
	/// Full banners and video ads are prepared for the orientation given here.
	/// </summary>
	public static void initMAD(string appId, bool isPortrait)
	{
		Mad101_SDK.init(appId);
		Mad101_SDK.initFullBanner(isPortrait);
		Mad101_SDK.initVideoAd(isPortrait);
	}

	public static void showMadBanner(AdType adType, AlignOption align)
	{
		switch (adType)
		{
			case AdType.TopBanner:
				Mad101_SDK.addMadBanner(SyvoNix.AdType.SMART_BANNER, SyvoNix.AlignOption.TOP);
				break;
			case AdType.BottomBanner:
				Mad101_SDK.addMadBanner(SyvoNix.AdType.SMART_BANNER, SyvoNix.AlignOption.BOTTOM);
				break;
			case AdType.CenterBanner:
				Mad101_SDK.addMadBanner(SyvoNix.AdType.BANNER, centerBannerRect(align));
				break;
		}
	}

	/// <summary>
	/// Removes every banner shown.
	/// </summary>
	public static void hideMadBanner()
	{
		Mad101_SDK.removeAllMadBanner();
	}

	public static void showMadFullBanner()
	{
		Mad101_SDK.showMadFullBanner();
	}

	public static void showMadVideoAd()
	{
		Mad101_SDK.showMadVideoAd();
	}

	/// <summary>
	/// Screen pixels, y from the top, of a standard banner centred in height and placed across
	/// the screen by align.
	/// </summary>
	private static Rect centerBannerRect(AlignOption align)
	{
		float density = Screen.dpi / 160f;
		float width = kBannerWidthDp * density;
		float height = kBannerHeightDp * density;
		float x = (Screen.width - width) / 2f;
		if (align == AlignOption.Left)
		{
			x = 0f;
		}
		else if (align == AlignOption.Right)
		{
			x = Screen.width - width;
		}
		return new Rect(x, (Screen.height - height) / 2f, width, height);
	}
}
