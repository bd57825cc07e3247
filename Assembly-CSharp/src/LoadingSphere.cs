using UnityEngine;

public class LoadingSphere : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	// Two degrees per frame, so spin speed follows frame rate.
	transform.Rotate(0,2,0,Space.Self);
	
	if( Input.GetKeyDown(KeyCode.Escape) )
		{
			FullAdsController.getInstance().AdsSkipped();
		}
	}
}
