using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine's state is global: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty world, with the ad server stand-in serving a copy of stubs/ads.
public class EngineTest : FullAdsInterface, BannerAdsInterface
{
	static readonly string folder = Directory.CreateTempSubdirectory().FullName;
	static readonly AdServer server = new AdServer(folder);
	protected readonly List<string> told = new List<string>();

	protected EngineTest()
	{
		Host.Reset();
		Host.proxy = server.address;
		foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/ads")))
			File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true);
		lock (server.requests)
			server.requests.Clear();
	}

	// What the server answers under a name; null: it has no such file.
	protected static void Serve(string name, string content)
	{
		if (content == null)
			File.Delete(Path.Combine(folder, name));
		else
			File.WriteAllText(Path.Combine(folder, name), content);
	}

	protected static void ServeImage(string url) => Serve("AdsServletMain", File.ReadAllText(Path.Combine(folder, "AdsServletMain")).Replace("http://ads.example/ad.png", url));

	protected static List<string> Requests()
	{
		lock (server.requests)
			return server.requests.ToList();
	}

	// Runs frames until the condition holds, or ten seconds pass.
	protected static void FramesUntil(Func<bool> condition)
	{
		for (int i = 0; i < 1000 && !condition(); i++)
		{
			Host.Frame();
			Thread.Sleep(10);
		}
	}

	protected static void Touch(float x, float y, TouchPhase phase = TouchPhase.Began) => Input.touches = new[] { new Touch { position = new Vector2(x, y), phase = phase } };

	// The first request carries the fallback user agent once, escaped once, and that value is saved.
	protected static void AssertFallbackUserAgentSentAndSavedOnce()
	{
		string[] parts = Requests()[0].Split("&UserAgentSM=");
		Assert.Equal(2, parts.Length);
		Assert.StartsWith("Mozilla%2F5.0+(Linux", parts[1]);
		Assert.Equal(PlayerPrefs.GetString("SMUserAgent"), parts[1].Split('&')[0]);
	}

	protected static GameObject Find(string name) => Host.objects.Find(o => o.name == name);

	public void FullAdsReceived() => told.Add("received");
	public void FullAdsErrorReceived(int error) => told.Add("error " + error);
	public void FullAdsSkipped() => told.Add("skipped");
	public void FullAdsClicked() => told.Add("clicked");
	public void BannerAdsClicked() => told.Add("banner clicked");
}
