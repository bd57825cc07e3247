/*
 * Places the skip button's GUI texture near one of four screen corners, chosen at random, and a
 * press on it skips the ad.
 */
using UnityEngine;

public class FullScreenSkip : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		Vector2 SkipPos =  Vector2.zero;
	     // The int overload excludes the upper bound, so the value is 1 to 4. On a 1280×720
	     // screen, case 2 gives x = 1280 - 213 = 1067 and y = 120.
	     int SkipRandomPosition = Random.Range(1,5);
		switch(SkipRandomPosition)
		{
		case 1:
		SkipPos.x = Screen.width/7;
	     SkipPos.y = Screen.height/8;
			break;
		case 2:
		SkipPos.x = Screen.width - Screen.width/6;
	     SkipPos.y = Screen.height/6;
			break;
		case 3:
		SkipPos.x = Screen.width/7;
	     SkipPos.y = Screen.height - Screen.height/10;
			break;
		case 4:
		SkipPos.x = Screen.width- Screen.width/6;
	     SkipPos.y = Screen.height - Screen.height/10;
			break;
			
		}
	    Debug.Log("Position "+SkipPos.ToString());
	     Rect skipRect = guiTexture.pixelInset;
	        skipRect.x = SkipPos.x;
	        skipRect.y = SkipPos.y;
	        guiTexture.pixelInset = skipRect;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void  OnMouseDown()
	{
		FullAdsController.getInstance().AdsSkipped();
	}
}
