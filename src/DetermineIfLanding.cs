/*
 * A trigger volume that forwards its enter and exit events to the object named "Fly", turning that
 * fly's landing assistance on or off for the collider involved.
 */
using UnityEngine;

public class DetermineIfLanding : MonoBehaviour
{
	private GameObject fly;
    // Use this for initialization
    void Start()
	{
		fly = GameObject.Find("Fly");
    }
	
	// Update is called once per frame
	void Update() {
	}
	
	//Determine if it is time to activate landing assistance
	void OnTriggerEnter(Collider col)
	{
		// SendMessage finds the method by name at runtime, so this string must match the method
		// name in Fly.
		fly.SendMessage("ActivateLandingAssistance", col);
	}
	
	//Determine if it is time to deactivate landing assistance
	void OnTriggerExit(Collider col)
	{
		fly.SendMessage("DeactivateLandingAssistance", col);
	}
}
