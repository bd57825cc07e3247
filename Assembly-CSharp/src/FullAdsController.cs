/*
 * Fetches one full-screen ad ahead of time and drives the ads scene around it. A single instance
 * survives scene loads and is reached through getInstance; its static app id, set in Awake, is
 * also read by the banner controller. FetchAds moves _state from EIdle to EFetching and, once the
 * image download finishes, to EReady; on any failure it returns to EIdle and notifies the
 * observer. DisplayFullAds records the level to load next and switches to the ads scene. The skip
 * and click handlers reset the state and load the recorded level.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using System;


public class FullAdsController : MonoBehaviour{
	 public	enum State{
					EIdle=0,
					EFetching=1,
					EReady=2
					
				   }
	public static int smAppId;
	public int smAppIdiPhone = -1;
	public int smAppIdAndroid = -1;
	public int smAppIdWindow = -1;
	 private const string adsMainUrl = "http://ads.example/AdsServletMain?";

	public bool ChinaEnabled;
	public bool SMAdsEnabled;
	
	 private int platformId=1;
	 
	 private string fetchAdsUrl;
	 public string imageURL;
	 public string clickURL;
	 
	 public	WWW www;
	 
	private	int levelToLoad; 
 
	 private string levelToLoadStr;
	 
	 private static FullAdsController _instance;
	 
	 private FullAdsInterface Observer;
	 
	private	string userAgent;
	public	State _state;
	
	/// <summary>
	/// The scene is searched only while no instance is stored; Awake stores one, so later calls
	/// return it directly.
	/// </summary>
	public static FullAdsController getInstance()
	{
	if(_instance == null)
	{
	_instance = FindObjectOfType(typeof(FullAdsController)) as FullAdsController;
	}
	return _instance;
	}
   	 void Awake()
   	 {
   	 	DontDestroyOnLoad(this.gameObject);
   	 	_instance = this;
		userAgent = GetSMUserAgent();
   	 	if(userAgent == null || userAgent == "none" || userAgent.Length <= 0)
   	 	{
   	 		UnityAndroidWrapper.RequestUserAgent();
   	 	}
	 platformId=2;
	 
	 // The shared app id always comes from the Android field, and platformId is fixed at 2,
	 // whatever platform is running.
	 smAppId= smAppIdAndroid;
	 
	 Debug.Log("sm id "+smAppId);
	 
   	 }

	// Use this for initialization
	void Start () {
		_state = State.EIdle;
	 fetchAdsUrl = adsMainUrl +"SMAppID="+smAppId.ToString () +"&PlatformID="+platformId+"&SMversion=13"+"&DeviceID="+SystemInfo.deviceUniqueIdentifier+"&AdsType=FullAds";
		

		
		if(userAgent != null  && userAgent != "none" && userAgent.Length >0)
		 fetchAdsUrl =fetchAdsUrl+"&UserAgentSM="+userAgent;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// With ads enabled, the switch to EFetching happens before the first yield. A caller that
	/// starts this with StartCoroutine therefore already sees EFetching when that call returns.
	/// </summary>
	public  IEnumerator FetchAds() {
		if(SMAdsEnabled == false)
			yield break;
		
			if(userAgent == null  || userAgent == "none" || userAgent.Length <=0)
		{
			userAgent = UnityAndroidWrapper.GetUserAgent();
			 if( Application.platform ==RuntimePlatform.Android || Application.platform ==RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer ||Application.platform ==RuntimePlatform.WindowsPlayer )
             {
           		 if( userAgent == null  || userAgent == "none")
			{
                  userAgent = "Mozilla/5.0 (Linux; U; Android 4.1.2; en-gb; GT-I8262 Build/JZO54K) AppleWebKit/534.30 (KHTML, like Gecko) Version/4.0 Mobile Safari/534.30";
           		}
           	 } 
            
            if(userAgent != null && userAgent != "none" && userAgent.Length >0)
            	{
            	userAgent  = WWW.EscapeURL(userAgent);
			    fetchAdsUrl =fetchAdsUrl+"&UserAgentSM="+userAgent;
			         SaveSMUserAgent(userAgent);
				}
		}
		
		
		_state = State.EFetching;
		imageURL = null;
		clickURL = null;
		
		if(www!= null)
		{
			www.Dispose();
			www = null;
		}
		
		string fetchAdsUrlWithTS = fetchAdsUrl+"&TS="+DateTime.Now.Ticks;
		
        	
	if(GoogleAnalytics.instance)
		{
			GoogleAnalytics.instance.LogScreen("Fetching Full Ads");
		}
		
		www = new WWW(fetchAdsUrlWithTS);
		
		yield return www;
		
		// Each of the four failure checks resets the state to EIdle and reports -1 to the
		// observer, so RequestFullAds can start a new fetch later.
		if(!String.IsNullOrEmpty(www.error))
		{
			_state = State.EIdle;
			if(Observer != null)
			{
				Observer.FullAdsErrorReceived(-1);
			}
            yield break;
		}
		
		if(String.IsNullOrEmpty(www.text))
		{
			_state = State.EIdle;
			if(Observer != null)
			{
				Observer.FullAdsErrorReceived(-1);
			}
            yield break;
		}
		
		
		JSONNode N = JSON.Parse(www.text);
		if(N == null)
		{
			_state = State.EIdle;
			if(Observer != null)
			{
				Observer.FullAdsErrorReceived(-1);
			}
            yield break;
		}
		
		 string adsStatus = N["ResconseStatus"];
		 if(adsStatus != "OK")
		 { 
			_state = State.EIdle;
			if(Observer != null)
			{
				Observer.FullAdsErrorReceived(-1);
			}
		 	yield break;
		 }
		 

		if(GoogleAnalytics.instance)
		{
			GoogleAnalytics.instance.LogScreen("Received Full Ads");
		}
		
		 imageURL = N["AdsImage"];
		 clickURL = N["ClickURL"];
  		 
		 // Beacons are requested in order, each awaited before the next, and their responses are
		 // not read; www is disposed before each reuse.
		 JSONArray beaconArray  = N["beacons"].AsArray;
		 if(beaconArray != null && beaconArray.Count > 0)
		 {
		 		int counter = 0;
		 		while(counter < beaconArray.Count)
		 		{
		 			if(www!= null)
					{
						www.Dispose();
						www = null;
					}
					
		 			www = new WWW(beaconArray[counter]);
					yield return www;
					++counter;
		 		}
		 }
		 
		 if(www!= null)
		{
			www.Dispose();
			www = null;
		}
		 
		www = new WWW(imageURL);
		
		yield return www;
		
		// www now holds the image response, which stays available to the renderer until the next
		// fetch disposes of it.
		_state = State.EReady;
		if(Observer != null)
		{
			Observer.FullAdsReceived();
		}
	}
	
	/// <summary>
	/// Ignores requests while a fetch is in flight, so at most one FetchAds started here runs at a
	/// time.
	/// </summary>
	public void RequestFullAds()
	{
		if(_state == State.EFetching || SMAdsEnabled == false)
		return;
		
		StartCoroutine(FetchAds());
	}
	
	/// <summary>
	/// Does nothing in EIdle, that is, before a fetch starts or after one fails, is skipped or is
	/// clicked. Otherwise it records the target and switches to the ads scene.
	/// </summary>
	public void DisplayFullAds(int nextLevelIndex)
	{ 
		if(_state != State.EIdle)
		{
			levelToLoadStr = null;
			levelToLoad = nextLevelIndex;
			Debug.Log("show ads");
			Application.LoadLevel("AdsScene");
		}
	}
	
	/// <summary>
	/// Example: from EIdle with ads enabled, RequestFullAds sets EFetching before returning, so
	/// DisplayFullAds loads the ads scene at once. With ads disabled the state stays EIdle and no
	/// scene is loaded.
	/// </summary>
	public void RequestAndDisplayFullAds(int nextLevelIndex)
	{
		levelToLoadStr = null;
		if(_state == State.EFetching)
		return;
		
		RequestFullAds();
		DisplayFullAds(nextLevelIndex);
		
	}
	
	public void RequestAndDisplayFullAds(string nextLevelIndex)
	{
	levelToLoad = -1;
		if(_state == State.EFetching)
		return;
		
		RequestFullAds();
		DisplayFullAds(nextLevelIndex);
		
	}
	
	public void DisplayFullAds(string nextLevelIndex)
	{
		if(_state != State.EIdle)
		{
			levelToLoad = -1;
			levelToLoadStr = nextLevelIndex;
			Debug.Log("show ads");
			Application.LoadLevel("AdsScene");
		}
	}
	
	/// <summary>
	/// A stored name wins over the index; each DisplayFullAds overload clears the other field, so
	/// only the latest target applies.
	/// </summary>
	private void LoadNextLevel()
	{
		if(levelToLoadStr != null)
			Application.LoadLevel(levelToLoadStr);
		else
			Application.LoadLevel(levelToLoad);
	}
	
	public void SetObserver(FullAdsInterface notifier)
	{
		Observer = notifier;
	}
	
	public void AdsSkipped()
	{
		_state = State.EIdle;
		if(Observer != null)
		{
			Observer.FullAdsSkipped();
		}
		LoadNextLevel();
	}
	
	/// <summary>
	/// The link opens only if the fetch got a click URL; the observer is told and the next level
	/// loads either way.
	/// </summary>
	public	void FullAdsClicked()
	{
	
		_state = State.EIdle;
		
		if(clickURL != null)
		{
		
		UnityAndroidWrapper.OpenLinkInWebView(clickURL);

			if(GoogleAnalytics.instance)
			{
				GoogleAnalytics.instance.LogScreen("Clicked Full Ads");
			}
		}
		if(Observer != null)
		{
			Observer.FullAdsClicked();
		}
		LoadNextLevel();
	}

    private void SaveSMUserAgent(string userAgent)
    {
    	PlayerPrefs.SetString("SMUserAgent",userAgent);
    }


    private string GetSMUserAgent()
    {
    	return PlayerPrefs.GetString("SMUserAgent");
    }
}
