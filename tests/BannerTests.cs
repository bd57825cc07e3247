/*
 * Drives the banner in the game level through real HTTP to the local ad server. Each test builds
 * the ads object and level 0 directly, registers itself as the banner observer, and then runs
 * frames until the downloaded texture lands on the banner. The tests check the request order, that
 * a GIF banner is played, the fallback user agent, clicks, the display and refresh timing, and
 * that nothing happens when ads are off.
 */
using System.Threading;
using UnityEngine;
using Xunit;

public class BannerTests : EngineTest
{
	readonly FullAdsController ads;
	readonly GameObject banner;

	public BannerTests()
	{
		ads = Scenes.Ads();
		// The level is built directly rather than through LoadLevel, so no buildLevel is needed.
		Scenes.Build(0);
		banner = Find("Banner");
		BannerAdsController.setObserver(this);
	}

	void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			Host.Frame();
	}

	[Fact]
	public void StartFetchesAndShowsAPng()
	{
		FramesUntil(() => banner.guiTexture.texture != null);
		string[] requests = Requests().ToArray();
		Assert.StartsWith("/AdsServletMain?SMAppID=101&PlatformID=2&", requests[0]);
		Assert.DoesNotContain("AdsType", requests[0]);
		// Every request after the first is expected in this order: both beacons, then the image.
		Assert.Equal(new[] { "/beacon1", "/beacon2", "/ad.png" }, requests[1..]);
		Assert.Equal(320, banner.guiTexture.texture.width);
	}

	[Fact]
	public void AGifBannerPlaysThroughTheGifComponent()
	{
		ServeImage("http://ads.example/ad.gif");
		FramesUntil(() => banner.guiTexture.texture != null);
		Assert.True(banner.GetComponent<zneGifComponent>().playing);
		Assert.Equal(32, banner.guiTexture.texture.width);
	}

	[Fact]
	public void OnAPhoneWithNoUserAgentTheFallbackIsSentAndSavedOnce()
	{
		Application.platform = RuntimePlatform.Android;
		FramesUntil(() => banner.guiTexture.texture != null);
		AssertFallbackUserAgentSentAndSavedOnce();
	}

	[Fact]
	public void ATouchOnTheShownBannerClicksAndHidesIt()
	{
		FramesUntil(() => banner.guiTexture.texture != null);
		// The point (10, 10) falls inside the banner's 320x50 inset at the origin.
		Touch(10, 10);
		Host.Frame();
		Assert.Equal(new[] { "banner clicked" }, told);
		Assert.Equal(new[] { "http://ads.example/click" }, Host.openedURLs);
		Assert.Null(banner.guiTexture.texture);
	}

	[Fact]
	public void TheBannerHidesAfterDisplayTimeAndIsFetchedAgainAfterRefreshTime()
	{
		// With no time passing, the download does not count against display time; after that each
		// frame is one second, so the banner must still show after 44 seconds and be gone by 59.
		Time.deltaTime = 0;
		FramesUntil(() => banner.guiTexture.texture != null);
		int asked = Requests().Count;
		Time.deltaTime = 1;
		Frames(44);
		Assert.NotNull(banner.guiTexture.texture);
		Frames(15);
		Assert.Null(banner.guiTexture.texture);
		// The sleep gives any stray request time to reach the server before the count is checked.
		Thread.Sleep(300);
		Assert.Equal(asked, Requests().Count);
		Frames(1);
		Time.deltaTime = 0;
		FramesUntil(() => banner.guiTexture.texture != null);
		// The refetch must repeat exactly as many requests as the first fetch.
		Assert.Equal(2 * asked, Requests().Count);
	}

	[Fact]
	public void NothingIsAskedAndNoTimerRunsWhenAdsAreOff()
	{
		ads.SMAdsEnabled = false;
		// With each frame lasting 100 seconds, any timer would elapse within these three frames.
		Time.deltaTime = 100;
		Frames(3);
		Thread.Sleep(300);
		Assert.Empty(Requests());
	}
}
