// The scenes, built in code as Unity would load them: the ads object, the game level and AdsScene.
using UnityEngine;

public static class Scenes
{
	// Made once; FullAdsController keeps it across levels.
	public static FullAdsController Ads()
	{
		GameObject ads = new GameObject("Ads");
		ads.AddComponent<GoogleAnalytics>();
		FullAdsController controller = ads.AddComponent<FullAdsController>();
		// The tests expect this id in the ad request as SMAppID=101.
		controller.smAppIdAndroid = 101;
		controller.SMAdsEnabled = true;
		return controller;
	}

	/// <summary>
	/// Any level other than the string "AdsScene" builds the game level, including the boxed index
	/// 0 that LoadLevel(0) passes.
	/// </summary>
	public static void Build(object level)
	{
		if ("AdsScene".Equals(level))
		{
			GameObject skip = new GameObject("SkipButton");
			// The button sits at the origin with a 64x32 inset, and the tests check that its inset
			// ends up in a screen corner.
			skip.AddComponent<GUITexture>().pixelInset = new Rect(0, 0, 64, 32);
			skip.AddComponent<FullScreenSkip>();
			// Screen is read at build time, so the ad covers 800x480 unless the screen size was
			// changed first.
			GameObject ad = Gif("FullScreenAd", new Rect(0, 0, Screen.width, Screen.height));
			// The renderer is handed the gif component that Gif added to the same object.
			ad.AddComponent<FullScreenAdsRenderer>()._gifComponent = ad.GetComponent<zneGifComponent>();
			// AdsImage gets the skip button's GUITexture, the one that HitTest is later run on.
			ad.AddComponent<AdsImage>().skipButton = skip.guiTexture;
			new GameObject("LoadingSphere").AddComponent<LoadingSphere>();
			return;
		}
		GameObject banner = Gif("Banner", new Rect(0, 0, 320, 50));
		banner.AddComponent<BannerAdsController>()._gifComponent = banner.GetComponent<zneGifComponent>();
		new GameObject("Car").AddComponent<CarScriptNew>();
		// bike2 starts two units along x, and both planes get both bikes.
		GameObject bike1 = new GameObject("bike1"), bike2 = new GameObject("bike2");
		bike2.transform.position = new Vector3(2, 0, 0);
		foreach (string name in new[] { "plane1", "plane2" })
		{
			RotateStage stage = new GameObject(name).AddComponent<RotateStage>();
			stage.bike1 = bike1;
			stage.bike2 = bike2;
		}
		new GameObject("ScrollView").AddComponent<ScrollView>();
	}

	/// <summary>
	/// These objects have a GUITexture but no Renderer, so zneGifAnimation writes its frames into
	/// guiTexture.texture.
	/// </summary>
	static GameObject Gif(string name, Rect inset)
	{
		GameObject o = new GameObject(name);
		o.AddComponent<GUITexture>().pixelInset = inset;
		o.AddComponent<zneGifComponent>();
		o.AddComponent<zneGifAnimation>();
		return o;
	}
}
