// Stand-in for the bridge to the Android device and its web view, which are not here.
using UnityEngine;

public static class UnityAndroidWrapper
{
	// There is no device to ask.
	public static void RequestUserAgent() { }
	// "none" is what the callers take as no user agent.
	public static string GetUserAgent() => "none";
	public static void OpenLinkInWebView(string url) => Application.OpenURL(url);
}
