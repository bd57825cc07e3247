/*
 * Reports a new first touch on the full-screen ad to FullAdsController. A touch on the optional
 * skip button counts as a skip, a touch elsewhere on this GUI texture as a click, and a mouse
 * press also counts as a click.
 */
using UnityEngine;

public class AdsImage : MonoBehaviour
{
	public GUITexture skipButton;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
		if(Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
		{
			if(skipButton != null && skipButton.HitTest(Input.touches[0].position))
			{
				FullAdsController.getInstance().AdsSkipped();
			}
			else if(guiTexture.HitTest(Input.touches[0].position))
			{
				Debug.Log("tester clicked the ads");
				FullAdsController.getInstance().FullAdsClicked();
			}
		}
	}
	
	
	void OnMouseDown()
	{	
		FullAdsController.getInstance().FullAdsClicked();
	}
}
