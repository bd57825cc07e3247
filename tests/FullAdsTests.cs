/*
 * Drives the full-screen ad from request to scene and back, with the test class as observer and
 * Scenes.Build as the level builder. A fetch sends the server request, then the beacons, then the
 * image; RequestAndDisplayFullAds also loads AdsScene, and skipping or clicking leads back to the
 * level passed in. The tests check state changes through _state and the callbacks recorded in
 * told, and they cover failed fetches, GIFs that do not decode, touch phases and where the skip
 * button sits.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FullAdsTests : EngineTest
{
	readonly FullAdsController ads;

	public FullAdsTests()
	{
		ads = Scenes.Ads();
		ads.SetObserver(this);
		Host.buildLevel = Scenes.Build;
	}

	/// <summary>
	/// The first frame awakens and starts the controller; the request then asks for AdsScene, which
	/// the second frame loads at its end, and the loop waits for the image.
	/// </summary>
	void ShowAd(int nextLevel)
	{
		Host.Frame();
		ads.RequestAndDisplayFullAds(nextLevel);
		Host.Frame();
		Assert.Equal("AdsScene", Host.level);
		FramesUntil(() => Find("FullScreenAd").guiTexture.texture != null);
	}

	[Fact]
	public void LoadingSphereTurnsAndEscapeSkips()
	{
		Host.Frame();
		ads.RequestAndDisplayFullAds(3);
		Host.Frame();
		// The sphere is created at the end of the previous frame, so the two frames below run its
		// Update twice before the check of 4 degrees.
		Transform sphere = Find("LoadingSphere").transform;
		Host.Frame();
		Input.keysDown.Add(KeyCode.Escape);
		Host.Frame();
		Assert.Equal(4, sphere.eulerAngles.y);
		Assert.Equal(FullAdsController.State.EIdle, ads._state);
		Assert.Equal(3, Host.level);
	}

	[Fact]
	public void FetchAsksTheServerThenTheBeaconsThenTheImage()
	{
		Host.Frame();
		ads.RequestFullAds();
		FramesUntil(() => ads._state == FullAdsController.State.EReady);
		string[] requests = Requests().ToArray();
		Assert.StartsWith("/AdsServletMain?SMAppID=101&PlatformID=2&", requests[0]);
		Assert.Contains("&AdsType=FullAds&", requests[0]);
		// The image is expected only after both beacons.
		Assert.Equal(new[] { "/beacon1", "/beacon2", "/ad.png" }, requests.Skip(1));
		Assert.Equal(new[] { "received" }, told);
	}

	[Fact]
	public void OnAPhoneWithNoUserAgentTheFallbackIsSentAndSavedOnce()
	{
		Application.platform = RuntimePlatform.Android;
		Host.Frame();
		ads.RequestFullAds();
		FramesUntil(() => ads._state == FullAdsController.State.EReady);
		AssertFallbackUserAgentSentAndSavedOnce();
	}

	[Fact]
	public void NothingIsAskedWhenAdsAreOff()
	{
		ads.SMAdsEnabled = false;
		Host.Frame();
		ads.RequestFullAds();
		Host.Frame();
		Assert.Equal(FullAdsController.State.EIdle, ads._state);
		Assert.Empty(Requests());
	}

	[Theory]
	[InlineData("down")]
	[InlineData(null)]
	[InlineData("")]
	[InlineData("no json")]
	[InlineData("{\"ResconseStatus\":\"NoAds\"}")]
	public void AFailedFetchGoesBackToIdle(string answer)
	{
		// Nothing is expected to listen on port 1, so that case fails at the connection; null
		// deletes the file for a 404, and the other answers are empty, not JSON, or without the
		// key the controller reads, and each must end in "error -1" and EIdle.
		if (answer == "down")
			Host.proxy = "http://127.0.0.1:1";
		else
			Serve("AdsServletMain", answer);
		Host.Frame();
		ads.RequestFullAds();
		FramesUntil(() => told.Count > 0);
		Assert.Equal(FullAdsController.State.EIdle, ads._state);
		Assert.Equal(new[] { "error -1" }, told);
	}

	[Fact]
	public void AKeptUserAgentGoesIntoTheRequest()
	{
		// The stored value is already escaped and must appear unchanged in the query.
		PlayerPrefs.SetString("SMUserAgent", "Agent%2F1");
		Host.Frame();
		ads.RequestFullAds();
		FramesUntil(() => Requests().Count > 0);
		Assert.Contains("&UserAgentSM=Agent%2F1&", Requests()[0]);
	}

	[Fact]
	public void APngAdShowsOnTheGuiTexture()
	{
		ShowAd(3);
		Assert.Equal(320, Find("FullScreenAd").guiTexture.texture.width);
	}

	[Fact]
	public void AGifAdPlaysThroughTheGifComponent()
	{
		ServeImage("http://ads.example/ad.gif");
		ShowAd(3);
		zneGifComponent gif = Find("FullScreenAd").GetComponent<zneGifComponent>();
		Assert.True(gif.playing);
		Assert.Equal(2, gif._clip.frames.Count);
	}

	[Fact]
	public void AGifThatDoesNotDecodeSkipsToTheNamedLevel()
	{
		// The GIF header has no decodable frames after it, so zneGifClip ends with no frames and
		// HasError is true.
		Serve("broken.gif", "GIF89a broken");
		ServeImage("http://ads.example/broken.gif");
		Host.Frame();
		// The string overload names the level to return to, and the failed decode must send the
		// game there.
		ads.RequestAndDisplayFullAds("Menu");
		Host.Frame();
		Assert.Equal("AdsScene", Host.level);
		// Both callbacks must arrive: received for the fetch, then skipped for the decode failure.
		FramesUntil(() => told.Count == 2);
		Assert.Equal(new[] { "received", "skipped" }, told);
		Assert.Equal("Menu", Host.level);
	}

	[Fact]
	public void ATouchOnTheSkipButtonSkips()
	{
		ShowAd(3);
		Rect skip = Find("SkipButton").guiTexture.pixelInset;
		// The touch lands one pixel inside the corner of the skip button's inset.
		Touch(skip.x + 1, skip.y + 1);
		Host.Frame();
		Assert.Equal(FullAdsController.State.EIdle, ads._state);
		Assert.Equal(new[] { "received", "skipped" }, told);
		Assert.Equal(3, Host.level);
	}

	[Fact]
	public void ATouchOnTheAdOpensItsLink()
	{
		ShowAd(3);
		// The point (400, 240) is the screen's centre, inside the full-screen ad's inset.
		Touch(Screen.width / 2, Screen.height / 2);
		Host.Frame();
		Assert.Equal(new[] { "http://ads.example/click" }, Host.openedURLs);
		Assert.Equal(new[] { "received", "clicked" }, told);
		Assert.Equal(3, Host.level);
	}

	[Fact]
	public void AFingerHeldOnTheAdSinceBeforeItShowedDoesNotClickIt()
	{
		ShowAd(3);
		// A Stationary phase is a finger that was already down, so no click and no level change
		// are expected.
		Touch(Screen.width / 2, Screen.height / 2, TouchPhase.Stationary);
		Host.Frame();
		Assert.Empty(Host.openedURLs);
		Assert.Equal(new[] { "received" }, told);
		Assert.Equal("AdsScene", Host.level);
	}

	[Fact]
	public void TheSkipButtonSitsInACornerAndAMouseDownSkips()
	{
		ShowAd(3);
		GameObject skip = Find("SkipButton");
		// Any of these four corner insets is accepted.
		Assert.Contains((skip.guiTexture.pixelInset.x, skip.guiTexture.pixelInset.y), new[] { (114f, 60f), (667f, 80f), (114f, 432f), (667f, 432f) });
		// SendMessage calls OnMouseDown on each component of the button, as a mouse press would.
		skip.SendMessage("OnMouseDown");
		Host.Frame();
		Assert.Equal(new[] { "received", "skipped" }, told);
		Assert.Equal(3, Host.level);
	}
}
