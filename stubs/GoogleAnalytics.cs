// Stand-in for the analytics plug-in: a screen is logged by printing its name; nothing is sent.
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
	public static GoogleAnalytics instance;
	void Awake() => instance = this;
	public void LogScreen(string title) => Debug.Log("Analytics screen: " + title);
}
