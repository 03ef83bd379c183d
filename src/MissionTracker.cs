/*
 * Static store of mission state shared by Dain and LightSwitch. Start finds the two UI texts,
 * selects the first mission, fills the texts from it and marks it active. Complete sets the
 * finished flag, clears active and blanks the texts. Mission objects are built on demand by
 * per-enum factory delegates.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionTracker : MonoBehaviour {
	
	//UI
	static Text TaskText;
	static Text DescriptionText;
	
	//state variables
	static bool active = false;
	static bool complete = false;
	
	//mission factories
	delegate object MissionFactory();
	
	// Missions can be enumerated here for code clarity
	public enum Mission
	{
		/// <summary>
		/// Only this value has a factory, so for any other value GetCurrentMission throws
		/// KeyNotFoundException.
		/// </summary>
		MissionTurnOnTheLights,
		MissionNotYetActuallyCreated,
		MissionPendingCreation,
		MissionThisWillGetMadeOnDay,
		MissionFake,
	}
	
	/// <summary>
	/// Each lookup builds a new mission instance, so nothing is kept in a mission object between
	/// calls.
	/// </summary>
	static Dictionary<Mission, MissionFactory> missions = new Dictionary<Mission, MissionFactory> {
		{ Mission.MissionTurnOnTheLights, 										// << enum key
			() => { return new MissionTurnOnTheLights(); }  					// << delegate function
		},
		/* This is just defining all the different cases for the switch statement that selects the mission. */
	};
	
	static Mission currentMission;
	
	
	public static Mission GetCurrentMissionEnum() {
		return currentMission;
	}
	
	//select the correct function object and execute it with no params.
	//This gives us an object of the mission type, and so we need to be able to cast the thing to its mission type.
	public static object GetCurrentMission() {
		return missions[currentMission](); 
	}
	
	//this is useless right now, as we only have one mission
	public static void NextMission() {
		// Moves to the next enum value. Only the first value has a factory here or speeches in
		// Dain.
		currentMission++;
	}
	
	/// <summary>
	/// Called by Dain when the assigning dialogue ends.
	/// </summary>
	public static void Start() {
		TaskText = GameObject.Find("TaskText").GetComponent<Text>();
		DescriptionText = GameObject.Find("DescriptionText").GetComponent<Text>();
		MissionTracker.SetCurrentMission(Mission.MissionTurnOnTheLights);
		active = true;
	}
	
	public static void Complete() {
		complete = true;
		active = false;
		MissionTracker.TaskText.text = string.Empty;
		MissionTracker.DescriptionText.text = string.Empty;
	}
	
	public static bool GetActive() {
		return active;
	}
	
	public static bool isFinished() {
		return complete;
	}
	
	public static void SetCurrentMission(Mission m) {
		currentMission = m;
		//To use the variables of the mission class we have to cast the object to MissionTurnOnTheLights!
		var mission = (MissionTurnOnTheLights)GetCurrentMission(); 
		MissionTracker.TaskText.text = mission.GetTask();
		MissionTracker.DescriptionText.text = mission.GetDescription();
	}
}
