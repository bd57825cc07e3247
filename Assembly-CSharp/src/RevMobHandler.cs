/*
 * Has no behaviour: both Unity callbacks are empty.
 */
using UnityEngine;

public class RevMobHandler : MonoBehaviour {

	void Start () 
    {
    }

     void Update ()
     {
     }
}
