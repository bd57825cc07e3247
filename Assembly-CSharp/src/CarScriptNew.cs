/*
 * Moves the object forward each frame, steered by device tilt and faster while touched.
 */
using UnityEngine;

public class CarScriptNew : MonoBehaviour {
    float direction;
    float carSpeed;
    float xForce = 3.0f;

    void Start () {
    
    }

    // Update is called once per frame
    void Update () 
    {

        // Tilt 0.5 gives a sideways step of 1.5 units.
        direction = Input.acceleration.x * xForce;

        if (Input.touchCount > 0) 
        {
            carSpeed = 4.0f;
        } 
        else 
        {
            carSpeed = 2.0f;
        }

        transform.Translate (new Vector3(direction, 0.0f, carSpeed));
    }

}
