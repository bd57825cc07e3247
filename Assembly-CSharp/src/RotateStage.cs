/*
 * Keeps a turntable plane under one of five bikes and spins it slowly. The object's name picks
 * which bike it follows, each with its own small offset, so one script serves all five planes.
 */
using UnityEngine;

public class RotateStage : MonoBehaviour {

    public GameObject bike1;
    public GameObject bike2;
    public GameObject bike3;
    public GameObject bike4;
    public GameObject bike5;


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // A name matching none of the five leaves the position alone, and the spin below still
        // runs.
        if (this.gameObject.name == "plane1")
        {
            transform.position = new Vector3(bike1.transform.position.x, bike1.transform.position.y - 0.03f, bike1.transform.position.z);
        }
        else if (this.gameObject.name == "plane2")
        {
            transform.position = new Vector3(bike2.transform.position.x + 0.015f, bike2.transform.position.y - 0.026f, bike2.transform.position.z);
        }
        else if (this.gameObject.name == "plane3")
        {
            transform.position = new Vector3(bike3.transform.position.x + 0.003f, bike3.transform.position.y - 0.03f, bike3.transform.position.z);
        }
        else if (this.gameObject.name == "plane4")
        {
            transform.position = new Vector3(bike4.transform.position.x, bike4.transform.position.y - 0.02f, bike4.transform.position.z);
        }
        else if (this.gameObject.name == "plane5")
        {
            transform.position = new Vector3(bike5.transform.position.x, bike5.transform.position.y - 0.03f, bike5.transform.position.z);
        }
        // Scaled by frame time, so the plane turns 20 degrees per second at any frame rate; a full
        // turn takes 18 seconds.
        transform.Rotate(0f, -20 * Time.deltaTime, 0f);
    }

}
