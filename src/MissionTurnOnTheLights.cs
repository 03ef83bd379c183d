/*
 * A plain class, not a Unity component, whose task and description strings MissionTracker copies
 * into its UI texts. It also holds a difficulty, an xp value and a finished flag, of which only
 * the flag can be changed from outside.
 */
using UnityEngine;

public class MissionTurnOnTheLights {

	public enum Difficulty {
		WellDone,
		MediumRare,
		Raw,
	}

	private Difficulty diff;
	private string task = "Turn on the lights!";
	private string description = "Go to Haley Hall and flip the light switch.";
	private bool finished = false;
	private int xp = 500;

	public string GetTask() {
		return task;
	}

	public string GetDescription() {
		return description;
	}

	public void SetFinished(bool f) {
		finished = f;
	}

	void Update () {
		// isFinished always returns true, so this condition always holds and turnOnTheLights,
		// which is empty, is called.
		if (finished || isFinished()) {
			turnOnTheLights();
		}
	}

	//This is just stub code - its supposed to return true if the lights are on!
	//I did it another way, but if you implement a more complex thing this check would work nicely. 
	private bool isFinished() {
		return true;
	}
	
	//We want to do stuff to turn on the lights.
	private void turnOnTheLights() {
	
	}
}
