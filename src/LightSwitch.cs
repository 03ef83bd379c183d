/*
 * When an object named "Fly" or "Lander" touches the switch during the active lights mission, the
 * mission is completed and two named lights are enabled. The switch's completed flag then makes
 * OnGUI show a success box until Dain clears it through setCompleted(false).
 */
using UnityEngine;

public class LightSwitch : MonoBehaviour {
	
	private bool completed = false;
	
	void OnCollisionEnter(Collision collision) {
		
		if (collision.collider.gameObject.name == "Fly" || collision.collider.gameObject.name == "Lander"){	
			// GetActive is true only between MissionTracker.Start and Complete, so touching the
			// switch before Dain hands out the task does nothing.
			if (MissionTracker.GetActive() && MissionTracker.GetCurrentMissionEnum() == MissionTracker.Mission.MissionTurnOnTheLights) {
				completed = true;
				MissionTracker.Complete();
				Light firstLight = GameObject.Find("FirstLight").light;
				Light secondLight = GameObject.Find("SecondLight").light;
				firstLight.enabled = true;
				secondLight.enabled = true;
			}
		}
	}
	
	void OnGUI() 
	{
			if (completed) {
				GUI.Box (new Rect (50, Screen.height - 150, Screen.width - 100, 100), "Success! Go talk to Dain.");
			}
	}
	
	public void setCompleted(bool b) {
		completed = b;
	}
}
