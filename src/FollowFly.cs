/*
 * Copies the position and rotation of the object named "Fly" onto this object every frame, after
 * finding that object once in Start.
 */
using UnityEngine;

public class FollowFly : MonoBehaviour
{
	GameObject fly;
    // Use this for initialization
    void Start()
	{
		fly = GameObject.Find("Fly");
    }
	
	// Update is called once per frame
	void Update() {
		transform.position = fly.transform.position;
        transform.rotation = fly.transform.rotation;
	}
}
