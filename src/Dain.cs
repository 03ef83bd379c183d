/*
 * Dialogue character that pauses the game while its lines play, then hands the player the lights
 * mission or thanks them for finishing it. Another object calls doYouWanna to mark the player as
 * in range, and an E press there sets wantsToTalk. Update then stops time and moves the line index
 * on each further E press. OnGUI draws the prompt or the current line, and once the index runs
 * past the last line it restores time and starts MissionTracker unless the mission is already
 * finished.
 */
using UnityEngine;
using System.Collections.Generic;
public class Dain : MonoBehaviour {

	private bool canTalk;
	private bool wantsToTalk;
	/// <summary>
	/// Index into the current speech array, where 0 is the first line.
	/// </summary>
	private int currentmsgindex = 0;
	/// <summary>
	/// Set when the index passes the last line, which tells OnGUI to close the conversation.
	/// </summary>
	private bool assigned = false;

	// progress to talk:
	// - end message will be for checkpoint 1 if its not finished, and checkpoint 2 if complete
	
	Dictionary<MissionTracker.Mission, string[]> speeches = new Dictionary<MissionTracker.Mission, string[] >{
		{ MissionTracker.Mission.MissionTurnOnTheLights, 
			new string[]{
				"Salutations!", 
				"My name is Dain and I can't see.", 
				"This room is way too dark!",
				"Please go turn on the lights by hitting the light switch!",
			}
		},
	};

	Dictionary<MissionTracker.Mission, string[]> finishedSpeeches = new Dictionary<MissionTracker.Mission, string[] >{
		{ MissionTracker.Mission.MissionTurnOnTheLights, 
			new string[]{
				"I've been talking to a fly this entire time?", 
				"Oh well, thanks for the help!", 
				"Your mission is to add more missions to this game!",
				"Download the source code at code.example/fly-simulator!",
			}
		},
	};

	public void doYouWanna() {
		canTalk = true;
		if (Input.GetKeyDown ("e")) {
			wantsToTalk = true;
		}
	}
	
	public void setCanTalk(bool b) {
		canTalk = b;
	}

	void Update() {
		
		
		//This pauses the game when you talk.
		if (wantsToTalk) 
		{
			Time.timeScale = 0;
			
			if (Input.GetKeyDown ("e") && wantsToTalk) 
			{
				currentmsgindex++;
				if (currentmsgindex == speeches[MissionTracker.GetCurrentMissionEnum()].Length) {
					assigned = true;
				}

				// After the mission is done, every E press calls Complete again, which also blanks
				// the task texts.
				if (MissionTracker.isFinished()) {
					MissionTracker.Complete();
				}
			} 

		}
	}
	
	//Display Dain's dialogue on screen
	void OnGUI() 
	{
		GUI.skin.box.fontSize = 24;
		
		
		// Looked up on every GUI pass, so an object named "lightswitch" with a LightSwitch
		// component must exist.
		LightSwitch ls = (LightSwitch) GameObject.Find ("lightswitch").GetComponent (typeof(LightSwitch));
		if (canTalk && !wantsToTalk) {
			// Clears the switch's success box so it does not draw over the prompt box.
			ls.setCompleted(false);
			GUI.Box (new Rect (50, Screen.height - 150, Screen.width - 100, 100), "Press \"E\" to talk to Dain.");
		} else if (canTalk && wantsToTalk && currentmsgindex < speeches[MissionTracker.GetCurrentMissionEnum()].Length) {
			if (!MissionTracker.isFinished()) {
				transform.LookAt(transform);
				string message = speeches[MissionTracker.GetCurrentMissionEnum()][currentmsgindex];
				GUI.Box (new Rect (50, Screen.height - 150, Screen.width - 100, 100), "Dain: " + message);
			} else {
				ls.setCompleted(false);
				string message = finishedSpeeches[MissionTracker.GetCurrentMissionEnum()][currentmsgindex];
				GUI.Box (new Rect (50, Screen.height - 150, Screen.width - 100, 100), "Dain: " + message);
			}
		} else if (assigned) {
			wantsToTalk = false;
			assigned = false;
			currentmsgindex = 0;
			Time.timeScale = 1;
			AudioListener.pause = false;
			if (!MissionTracker.isFinished()) {
				MissionTracker.Start();
			}					
		}
	}
}
