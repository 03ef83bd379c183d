// One short test for each job of the game, played through the example's scene and typed commands,
// then the rules the jobs rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
	/// <summary>
	/// xUnit makes a new instance for every test, so each test starts from a freshly built scene;
	/// the engine's state is static, so the assembly attribute keeps tests from running side by
	/// side.
	/// </summary>
	public JobTests() {
		// Saved settings go to a temporary folder that is wiped first, so a binding saved by one
		// test cannot reach the next.
		EngineHost.DataPath = Path.Combine(Path.GetTempPath(), "fly-tests");
		if (Directory.Exists(EngineHost.DataPath)) Directory.Delete(EngineHost.DataPath, true);
		Example.BuildScene();
	}

	/// <summary>
	/// Run returns null only for a line it accepted or skipped, so a mistyped command fails the
	/// test here.
	/// </summary>
	static void Play(params string[] lines) {
		foreach (string line in lines) Assert.Null(Example.Run(line));
	}

	/// <summary>
	/// Looked up by name on each use, because BuildScene replaces the engine's object list for
	/// every test.
	/// </summary>
	static Fly Fly { get { return GameObject.Find("Fly").GetComponent<Fly>(); } }
	static Transform FlyAt { get { return GameObject.Find("Fly").transform; } }
	static UnityEngine.Camera Camera(string name) { return GameObject.Find(name).camera; }
	static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }
	static bool LightOn(string name) { return GameObject.Find(name).light.enabled; }
	static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 1e-3f, expected + " != " + actual); }

	[Fact]
	public void start_builds_the_scene_with_the_fly_landed_and_Dains_prompt() {
		Assert.True(Fly.Landed());
		// The floor's top is at y 0 and the fly's solid box is 0.1 tall, so the first frame's
		// contact pushes its centre out to 0.05.
		Assert.Equal(0.05f, FlyAt.position.y, 3);
		Assert.False(Camera("CameraFirst").enabled);
		Assert.True(Camera("CameraThird").enabled);
		// BuildScene's frame already ran OnGUI once, so Drawn holds what the player first sees.
		Assert.Contains("box: Press \"E\" to talk to Dain.", EngineHost.Drawn);
		Assert.False(LightOn("FirstLight"));
		Assert.Equal("", Text("TaskText"));
	}

	[Fact]
	public void thrust_lifts_the_fly_and_turning_keys_turn_it() {
		Play("hold W 40");
		Assert.False(Fly.Landed());
		float height = FlyAt.position.y;
		Play("hold A 10");
		Assert.True(FlyAt.position.y > height);
		// A turns the nose toward negative x; x below −0.3 means more than about 17.5 degrees,
		// since asin(0.3) ≈ 0.305 rad.
		Assert.True((FlyAt.rotation * Vector3.forward).x < -0.3f);
		// The fly's controls are reversed: the up arrow pitches its nose down.
		Play("hold UpArrow 10");
		Assert.True((FlyAt.rotation * Vector3.forward).y < -0.3f);
	}

	[Fact]
	public void touching_a_surface_kills_throttle_and_lands_the_fly_turned_to_it_then_arrows_walk_it() {
		// Climb, roll right for three frames, then throttle down, so the fly comes back to the
		// floor tilted, as the next assertion confirms.
		Play("hold W 20", "hold RightArrow 3", "hold S 25");
		Assert.NotEqual(0, Fly.throttle);
		Assert.NotEqual(Vector3.up, FlyAt.rotation * Vector3.up);
		Play("wait 200");
		Assert.Equal(0, Fly.throttle);
		Assert.True(Fly.Landed());
		// The floor's normal is world up, so a fly turned to the surface has its up axis matching
		// it.
		Near(Vector3.up, FlyAt.rotation * Vector3.up);
		// Nothing brakes the fly, so it still drifts as it flew.
		Vector3 drifted = FlyAt.position + Fly.rigidbody.velocity * 0.2f;
		// Ten frames take 0.2 s, so walking must carry the fly at least 0.1 along its facing
		// beyond its drift.
		Play("hold UpArrow 10");
		Assert.True(Vector3.Dot(FlyAt.position - drifted, FlyAt.rotation * Vector3.forward) > 0.1f);
		Assert.Equal(0.05f, FlyAt.position.y, 2);
	}

	[Fact]
	public void C_swaps_the_first_and_third_person_cameras() {
		// Run lets go of every key before each command, so each hold C line is a fresh press and
		// toggles once.
		Play("hold UpArrow 10", "hold C");
		Assert.True(Camera("CameraFirst").enabled);
		Assert.False(Camera("CameraThird").enabled);
		Near(FlyAt.position, Camera("CameraFirst").transform.position);
		Play("hold C");
		Assert.False(Camera("CameraFirst").enabled);
		Assert.True(Camera("CameraThird").enabled);
	}

	[Fact]
	public void the_third_person_camera_follows_and_zooms_within_its_range_but_not_while_paused() {
		Play("hold UpArrow 10");
		Transform third = GameObject.Find("CameraThird").transform;
		Assert.Equal(0.2f, Vector3.Distance(FlyAt.position, third.position), 3);
		Play("mouse ScrollWheel -100");
		// Extreme scrolls stop at the zoom limits, 0.2 × 15 / 1.01 ≈ 2.97 outward and 0.2 × 0.303
		// ≈ 0.061 inward; Run clears the axes after its frames.
		Assert.Equal(0.2f * 15 / 1.01f, Vector3.Distance(FlyAt.position, third.position), 2);
		Play("mouse ScrollWheel 100");
		Assert.Equal(0.2f * 0.303f, Vector3.Distance(FlyAt.position, third.position), 3);
		Play("hold F");
		Assert.Equal(0.2f, Vector3.Distance(FlyAt.position, third.position), 3);
		// With the pause menu open, five frames of scrolling leave the distance unchanged.
		Play("hold Escape", "mouse ScrollWheel -100 5");
		Assert.Equal(0.2f, Vector3.Distance(FlyAt.position, third.position), 3);
	}

	[Fact]
	public void landing_assistance_is_on_within_the_flys_trigger_volume_reach_of_the_floor_and_off_past_it() {
		Assert.True(Fly.GetLandingAssistanceActive());
		// The flag is private, so it is read by reflection.
		Assert.True((bool)typeof(Fly).GetField("LandingOnSchool", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Fly));
		Play("hold W 40");
		// The fly's 1-unit trigger overlaps the floor only while its centre is below 0.5; 0.6
		// leaves a margin.
		Assert.True(FlyAt.position.y > 0.6f);
		Assert.False(Fly.GetLandingAssistanceActive());
	}

	/// <summary>
	/// MissionTracker's state is static and the game never resets it, so the whole talk, mission and
	/// talk-again flow is this one test.
	/// </summary>
	[Fact]
	public void Dain_hands_out_the_lights_mission_the_switch_completes_it_and_Dain_says_his_finished_lines() {
		// Walk onto the switch and back before the mission: nothing happens.
		Play("hold UpArrow 35", "hold DownArrow 35");
		// The switch plate spans z 3 to 4, so this shows the walk reached it.
		Assert.True(FlyAt.position.z > 3);
		Play("hold DownArrow 35", "hold UpArrow 35");
		Assert.False(LightOn("FirstLight"));
		Assert.DoesNotContain("box: Success! Go talk to Dain.", EngineHost.Drawn);

		Play("hold E");
		Assert.Contains("box: Dain: Salutations!", EngineHost.Drawn);
		Play("hold E");
		// At time scale 0 the stub runs no FixedUpdate or physics step, but Update and OnGUI still
		// run, so E keeps advancing the talk.
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("box: Dain: My name is Dain and I can't see.", EngineHost.Drawn);
		// Losing focus while the talk pauses the game mutes the audio until the talk ends.
		Play("focus off", "hold E", "hold E");
		Assert.True(AudioListener.pause);
		Assert.Equal("", Text("TaskText"));
		Play("hold E");
		Assert.Equal(1, Time.timeScale);
		Assert.False(AudioListener.pause);
		Assert.Equal("Turn on the lights!", Text("TaskText"));
		Assert.Equal("Go to Haley Hall and flip the light switch.", Text("DescriptionText"));

		Play("hold UpArrow 35", "hold DownArrow 35");
		// With the mission active, the same walk turns both lights on and clears the task texts.
		Assert.True(LightOn("FirstLight") && LightOn("SecondLight"));
		Assert.Equal("", Text("TaskText"));
		Assert.Equal("", Text("DescriptionText"));
		Assert.Contains("box: Success! Go talk to Dain.", EngineHost.Drawn);
		// Out of Dain's range after the talk, Escape keeps the game paused.
		Play("hold Escape", "wait 2");
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("button: PLAY", EngineHost.Drawn);
		Play("hold Escape");

		Play("hold DownArrow 35", "hold UpArrow 35");
		Assert.DoesNotContain("box: Success! Go talk to Dain.", EngineHost.Drawn);
		Play("hold E");
		Assert.Contains("box: Dain: I've been talking to a fly this entire time?", EngineHost.Drawn);
		// Four more presses end the finished lines; the scale returns to 1 and the lights stay on.
		Play("hold E", "hold E", "hold E", "hold E");
		Assert.Equal(1, Time.timeScale);
		Assert.True(LightOn("FirstLight"));
	}

	[Fact]
	public void the_pause_menu_pauses_shows_credits_goes_back_resumes_at_the_earlier_scale_and_exits() {
		// Set directly so the resume can be checked against the scale from before the pause.
		Time.timeScale = 0.5f;
		Play("hold Escape");
		Assert.Equal(0, Time.timeScale);
		Play("click CREDITS");
		// Drawn is cleared before each OnGUI, so the click's own frame still shows the menu; one
		// more frame draws the credits.
		Play("wait 1");
		Assert.Contains("label: Created by: Alex Doe, Sam Roe, and Lee Poe.", EngineHost.Drawn);
		Play("hold Escape");
		Assert.Contains("button: PLAY", EngineHost.Drawn);
		Play("click PLAY");
		Assert.Equal(0.5f, Time.timeScale);
		// EXIT calls Application.Quit, which in the stub sets EngineHost.Quitting.
		Play("hold Escape", "click EXIT");
		Assert.True(EngineHost.Quitting);
	}

	[Fact]
	public void the_audio_slider_sets_the_volume_and_the_video_buttons_step_the_quality() {
		// The slide value goes to the slider drawn in that command's frame, so OPTIONS must
		// already be open.
		Play("hold Escape", "click OPTIONS", "slide 0.3");
		Assert.Equal(0.3f, AudioListener.volume);
		Play("click Video", "click Decrease");
		// LoadScene starts the level at 3, so one Decrease gives 2.
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		Assert.Contains("label: Simple", EngineHost.Drawn);
		Play("click Increase", "wait 1");
		Assert.Equal(3, QualitySettings.GetQualityLevel());
		Assert.Contains("label: Good", EngineHost.Drawn);
	}

	[Fact]
	public void a_key_rebound_saved_and_reset_in_the_key_bindings_tab() {
		// After ThrottleUp is clicked, the next key held, Q, becomes its binding; saving writes a
		// Name=Key line.
		Play("hold Escape", "click OPTIONS", "click Key Bindings", "click ThrottleUp", "hold Q", "click Save Key Bindings");
		Assert.Contains("ThrottleUp=Q", File.ReadAllLines(Path.Combine(EngineHost.DataPath, ".config")));
		Play("click Back", "click PLAY", "hold W");
		Assert.Equal(0, Fly.throttle);
		Play("hold Q");
		// Q on the landed fly jumps the throttle straight to 0.5.
		Assert.Equal(0.5f, Fly.throttle);

		Play("hold Escape", "click OPTIONS", "click Reset to Defaults", "wait 1");
		Assert.Contains("button: W", EngineHost.Drawn);
		// Leaving without saving and reopening the options shows the saved Q again.
		Play("click Back", "click OPTIONS", "wait 1");
		Assert.Contains("button: Q", EngineHost.Drawn);
		Assert.DoesNotContain("button: W", EngineHost.Drawn);
	}

	[Fact]
	public void losing_focus_while_paused_pauses_the_audio_until_the_game_resumes() {
		// focus off only sends OnApplicationPause(true) and runs no frame; outside the menu the
		// audio keeps playing.
		Play("focus off");
		Assert.False(AudioListener.pause);
		Play("hold Escape", "focus off");
		Assert.True(AudioListener.pause);
		Play("hold Escape");
		Assert.False(AudioListener.pause);
	}

	[Fact]
	public void rotations_the_dictionary_copy_and_the_next_mission() {
		foreach (Func<Vector3, Vector3, Quaternion> rotation in new Func<Vector3, Vector3, Quaternion>[] {
				new Fly().GetRotation, new ThirdPersonCamera().GetRotation }) {
			Quaternion q = rotation(new Vector3(2, 0, 0), new Vector3(0, 0, 3));
			Near(Vector3.forward, q * Vector3.right);
			Assert.Equal(1, Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w), 4);
			Assert.Equal(Quaternion.identity, rotation(Vector3.up, new Vector3(0, 5, 0)));
		}

		var original = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { "Fly", "W" } };
		var copy = PauseMenu.CopyDic(original);
		// The copy keeps the case-insensitive comparer, so FLY overwrites the copied Fly entry and
		// the copy holds one entry.
		copy["FLY"] = "Q";
		Assert.Equal("W", original["Fly"]);
		Assert.Single(copy);

		FieldInfo current = typeof(MissionTracker).GetField("currentMission", BindingFlags.NonPublic | BindingFlags.Static);
		// currentMission is static and shared with the other tests, so its value is put back in
		// finally even when an assertion fails.
		object kept = current.GetValue(null);
		try {
			current.SetValue(null, MissionTracker.Mission.MissionTurnOnTheLights);
			Assert.IsType<MissionTurnOnTheLights>(MissionTracker.GetCurrentMission());
			MissionTracker.NextMission();
			Assert.Equal(MissionTracker.Mission.MissionNotYetActuallyCreated, MissionTracker.GetCurrentMissionEnum());
			Assert.Throws<KeyNotFoundException>(() => MissionTracker.GetCurrentMission());
		} finally {
			current.SetValue(null, kept);
		}
	}

	[Fact]
	public void Throttle_stays_within_its_bounds_and_jumps_to_takeoff_speed_only_when_landed_below_it() {
		// Twenty frames of S stop at the lower bound, −0.25.
		Play("hold S 20");
		Assert.Equal(-0.25f, Fly.throttle, 4);
		Play("hold W");
		// Landed below 0.5, one W jumps the throttle to 0.5; the next adds 0.02.
		Assert.Equal(0.5f, Fly.throttle, 4);
		Play("hold W");
		Assert.Equal(0.52f, Fly.throttle, 4);
		Play("hold X");
		Assert.Equal(0, Fly.throttle);
		// Airborne, thirty frames of S stop at 0.4, and W then adds only 0.02 with no jump.
		Play("hold Z", "wait 20", "hold S 30");
		Assert.False(Fly.Landed());
		Assert.Equal(0.4f, Fly.throttle, 4);
		Play("hold W");
		Assert.Equal(0.42f, Fly.throttle, 4);
		Play("hold W 40");
		// Forty frames of W from 0.42 would reach 1.22, so the throttle is capped at 1.
		Assert.Equal(1, Fly.throttle);
	}

	[Fact]
	public void The_fly_stays_landed_for_under_0_2_s_after_its_last_contact() {
		// The hold and nine waits make ten frames, 0.2 s; above 0.15 the solid box is clear of the
		// floor, yet the fly still counts as landed.
		Play("hold Z", "wait 9");
		Assert.True(FlyAt.position.y > 0.15f);
		Assert.True(Fly.Landed());
		Play("wait 2");
		// Two frames later, at 0.24 s, it no longer does.
		Assert.False(Fly.Landed());
	}

	[Fact]
	public void Key_bindings_refuse_a_key_already_bound_and_the_config_file_keeps_only_named_known_lines() {
		// Reading persistentDataPath recreates the folder the constructor deleted, so the file can
		// be written first.
		File.WriteAllLines(Path.Combine(Application.persistentDataPath, ".config"),
			new[] { "YawLeft=J", "Bogus=K", "=M", "YawRight" });
		Play("hold Escape", "click OPTIONS", "click Key Bindings");
		// The line without = leaves YawRight at its default D; the unknown name and the empty name
		// are dropped.
		Assert.Contains("button: J", EngineHost.Drawn);
		Assert.Contains("button: D", EngineHost.Drawn);
		Assert.DoesNotContain("label: Bogus", EngineHost.Drawn);
		Assert.DoesNotContain("button: M", EngineHost.Drawn);
		// W and J are already bound, so neither is taken and the prompt stays up.
		Play("click ThrottleDown", "hold W", "hold J");
		Assert.Contains("button: Press a key to use for ThrottleDown", EngineHost.Drawn);
		Play("hold L", "wait 1");
		Assert.Contains("button: L", EngineHost.Drawn);
		Assert.DoesNotContain("button: S", EngineHost.Drawn);
	}
}
