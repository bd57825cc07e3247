/*
 * Shows a banner ad on this object and replaces it on a timer. Start builds the request URL from
 * FullAdsController's static app id, which that controller's Awake sets, and fetches only while
 * its SMAdsEnabled is set. FetchAds gets JSON from the server and requests each beacon URL. It
 * then downloads the image, which is shown as a still texture when it decodes wider than 50 pixels
 * and through the zneGifComponent otherwise. Update runs a refresh timer and a hide timer. It also
 * turns a touch on the banner into an observer call and a web view of the click URL.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using System;
using System.IO;


public class BannerAdsController : MonoBehaviour{
     private const string adsMainUrl = "http://ads.example/AdsServletMain?";
     public zneGifComponent _gifComponent;
     private bool  isGif=true; 

	
	 public int refreshTime=60;
	 public int displayTime=45; // how long you want to display the ads
	
	 private	string userAgent;
	 private  float _timer;
	 private float _displayTimer;
	 private bool _isAdsDisplaying;
	 
	 private int platformId=1;
	 private string fetchAdsUrl;
	 private string imageURL;
	 private string clickURL;
	 
	 private	WWW www;
	 
	public static BannerAdsInterface _observer = null;  
	 
   	 void Awake()
   	 {
   	 	// get the user agent and take it out from memoery .......
   	 	userAgent = GetSMUserAgent();
   	 	Debug.Log("User agent is from save "+userAgent);
   	 	// PlayerPrefs returns an empty string for a missing key, and the length check catches
   	 	// that. The native wrapper is then asked for the user agent, which FetchAds collects
   	 	// later.
   	 	if(userAgent == null || userAgent == "none" || userAgent.Length <= 0)
   	 	{
   	 		UnityAndroidWrapper.RequestUserAgent();
   	 	}
   	 	
	 	platformId=2;
   	 }
   	 

	// Use this for initialization
	void Start () {
			 
		// The URL is built once and only extended later: FetchAds appends the user agent when it
		// first gets one, and each request adds a timestamp to a copy.
		fetchAdsUrl = adsMainUrl +"SMAppID="+FullAdsController.smAppId.ToString () +"&PlatformID="+platformId+"&SMversion=13"+"&DeviceID="+SystemInfo.deviceUniqueIdentifier;
		
		if(userAgent != null  && userAgent != "none" && userAgent.Length >0)
		 fetchAdsUrl =fetchAdsUrl+"&UserAgentSM="+userAgent;
		 
		if(FullAdsController.getInstance().SMAdsEnabled)
		StartCoroutine (FetchAds());
	}
	
	// Update is called once per frame
	void Update () {
		
		// A touch counts only while a click URL is known. The observer and link fire only if a
		// texture or an enabled renderer is showing something, but the banner is hidden either
		// way.
		if(Input.touchCount >0 && guiTexture.HitTest(Input.touches[0].position) && clickURL!=null)
		{
			if((this.gameObject.guiTexture!=null && this.gameObject.guiTexture.texture!=null) || (this.gameObject.renderer != null && this.gameObject.renderer.enabled))
			{
			
			if(_observer != null)
			{
			 _observer.BannerAdsClicked();
			}
			
			UnityAndroidWrapper.OpenLinkInWebView(clickURL);

                    if(GoogleAnalytics.instance)
                    {
                        GoogleAnalytics.instance.LogScreen("Clicked Banner Ads");
                    }
			}
			
			 
			hideAds();
			
		}
		
		if(! FullAdsController.getInstance().SMAdsEnabled)
		return;
		
		_timer+=Time.deltaTime;
		if(_timer >= refreshTime)
		{
			// Subtracting keeps the overshoot: at 60.03 with refreshTime 60 the timer restarts at
			// 0.03, not 0.
			_timer =_timer -refreshTime;
		 StartCoroutine (FetchAds());
		}
		
		_displayTimer+=Time.deltaTime;
		if(_displayTimer >=displayTime )
		{
			_displayTimer =_displayTimer -displayTime;
		 hideAds();
		}
		
		 // The first frame a GIF clip exists after a GIF fetch, the hide timer restarts, so the
		 // display time counts from when the GIF loaded. Clearing isGif makes this happen once per
		 // fetch.
		 if (_gifComponent._clip!= null && isGif) { 
            isGif = false; 
           _isAdsDisplaying =true;
            _displayTimer=0;
        } 
	}
	
	void  OnMouseDown()
	{
	}
	
	/// <summary>
	/// Coroutine that replaces the ad. It clears both URLs before requesting, so taps are ignored
	/// meanwhile. A network error, an empty body, unparsable JSON or a status other than OK ends it
	/// quietly with the URLs still null.
	/// </summary>
	public  IEnumerator FetchAds() {
		if(userAgent == null  || userAgent == "none" || userAgent.Length <=0)
		{
			userAgent = UnityAndroidWrapper.GetUserAgent();
			
			if( Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
             {
           		if( userAgent == null  || userAgent == "none" || userAgent.Length <=0)
			{
                  userAgent = "Mozilla/5.0 (Linux; U; Android 4.1.2; en-gb; GT-I8262 Build/JZO54K) AppleWebKit/534.30 (KHTML, like Gecko) Version/4.0 Mobile Safari/534.30";
           		}
           	} 
            
            if(userAgent != null && userAgent != "none" && userAgent.Length >0)
            	{
            		
            	// The escaped form is what gets saved, so Start can append the stored value
            	// directly on later runs.
            	userAgent  = WWW.EscapeURL(userAgent);
            	SaveSMUserAgent (userAgent);
			    fetchAdsUrl =fetchAdsUrl+"&UserAgentSM="+userAgent;
			    Debug.Log("useragent is : "+userAgent);
				}
		}
         GetComponent<zneGifAnimation> ().enabled = true; 

			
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
			GoogleAnalytics.instance.LogScreen("Fetching Banner Ads");
		}
		
       www = new WWW(fetchAdsUrlWithTS);

       Debug.Log("fetchAdsUrl is : "+fetchAdsUrlWithTS + " US "+userAgent);
		
		yield return www;
		
		if(!String.IsNullOrEmpty(www.error))
		{
            yield break;
		}
		
		if(String.IsNullOrEmpty(www.text))
		{
            yield break;
		}
		
		JSONNode N = JSON.Parse(www.text);
		if(N == null)
		{
            yield break;
		}
		

        
         Debug.Log(N.ToString(""));
		 string adsStatus = N["ResconseStatus"];
		 if(adsStatus == "OK")
		 {
		 	imageURL = N["AdsImage"];
		 	clickURL = N["ClickURL"];

			if(GoogleAnalytics.instance)
			{
				GoogleAnalytics.instance.LogScreen("Received Banner Ads");
			}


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
			www= new WWW (imageURL);
						
			yield return www;
			
		// An image wider than 50 pixels counts as a still image. The GIF animation is turned off
		// and the texture goes on the renderer if there is one, otherwise on the GUI texture.
		if(www.texture.width > 50)
		{	
			if(this.gameObject.renderer !=null)
			{
				this.gameObject.renderer.enabled =true;
			}
			isGif=false;
			 GetComponent<zneGifAnimation> ().enabled = false;
			  
       			if(this.gameObject.renderer !=null)
       			{
       				this.gameObject.renderer.enabled =true;
            	this.gameObject.renderer.material.mainTexture = www.texture;
            	}
            	else if(this.gameObject.guiTexture !=null)
            	{
            		this.gameObject.guiTexture.texture = www.texture;
            	}
			
			yield break;
		}
		
				isGif=true;

			Stream stream = new MemoryStream(www.bytes);
			if(this.gameObject.renderer !=null)
			{
				this.gameObject.renderer.enabled =true;
			}
            _gifComponent.Play(); 
            _gifComponent.LoadGifClipByStream(stream);		 	
		 }
	}
	
	
	/// <summary>
	/// A GUI texture holding an image is paused and cleared; otherwise an enabled renderer is
	/// switched off. A later successful fetch sets the texture or enables the renderer again.
	/// </summary>
	private void hideAds()
	{
 		_isAdsDisplaying =false;
       if( (this.gameObject.guiTexture!=null && this.gameObject.guiTexture.texture!=null))
        {
        	 this._gifComponent.Pause(); 
        this.gameObject.guiTexture.texture = null;
        }else if(this.gameObject.renderer != null && this.gameObject.renderer.enabled)
        {
        this.gameObject.renderer.enabled =false;
        }
        
        
	}
	void OnApplicationPause(bool pauseStatus) {
     }
   
     void OnApplicationFocus(bool focusStatus) {
     }

     	/// <summary>
     	/// This uses the same key as FullAdsController, so a user agent saved by either controller
     	/// is read by both.
     	/// </summary>
     	private void SaveSMUserAgent(string userAgent)
    {
    	PlayerPrefs.SetString("SMUserAgent",userAgent);
    }


    private string GetSMUserAgent()
    {
    	return PlayerPrefs.GetString("SMUserAgent");
    }
    public static void setObserver(BannerAdsInterface aObserver) {
        _observer = aObserver;
    }
   
}
