/*
 * Shows the prefetched full-screen ad once FullAdsController reaches EReady, reading its www
 * response a single time. An image wider than 50 pixels becomes a still texture, and anything else
 * is streamed into the zneGifComponent. Update then checks the GIF clip once and treats a clip
 * with an error as a skip.
 */
using UnityEngine;
using System.IO;

public class FullScreenAdsRenderer : MonoBehaviour
{
	 private bool  adsDisplayed=false; 
	 private bool  isGif; 
     public zneGifComponent _gifComponent;
		
	void Start () {
		adsDisplayed=false;
	}
	
	void Update () {
		
		 if (_gifComponent._clip!= null && isGif) {
            if (_gifComponent._clip.HasError ()) { 
                FullAdsController.getInstance ().AdsSkipped (); 
            } 
            isGif = false; 
        } 
		if(! adsDisplayed && FullAdsController.getInstance()._state == FullAdsController.State.EReady)
		{
			// The flag is set first, so later frames never reload the ad, whichever path is taken.
			adsDisplayed=true;
			
			if(FullAdsController.getInstance().www.texture.width > 50)
			{
				if(this.gameObject.renderer != null)
				{
					this.gameObject.renderer.enabled = true;
				}
				isGif = false;
				GetComponent<zneGifAnimation> ().enabled = false;
  
       			if(this.gameObject.renderer !=null)
       			{	
       				this.gameObject.renderer.enabled =true;
            		this.gameObject.renderer.material.mainTexture = FullAdsController.getInstance().www.texture;
            	}
            	else if(this.gameObject.guiTexture !=null)
            	{
            		
            		this.gameObject.guiTexture.texture = FullAdsController.getInstance().www.texture;
            	}
				
				return;
			}
			
			if(_gifComponent != null){
				GetComponent<zneGifAnimation>().enabled = true;
				isGif=true;
				Stream stream = new MemoryStream(FullAdsController.getInstance().www.bytes);
				_gifComponent.LoadGifClipByStream(stream);
           		 _gifComponent.Play();
			}
			
		}
	}
	
	void OnApplicationPause(bool pauseStatus)
	{
  }
}
