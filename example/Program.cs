// The example plays the engine's part for the game's scripts: it builds the scene on the engine's
// stand-in (stubs/UnityEngine) and runs frames from commands typed one a line (see README.md).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Example
{
	public static void Main() {
		BuildScene();
		Console.WriteLine(State());
		for (string line; !EngineHost.Quitting && (line = Console.ReadLine()) != null;) {
			string error = Run(line);
			if (error != null) {
				Console.WriteLine(error);
			} else if (line.Trim().Length > 0 && !line.Trim().StartsWith("#")) {
				Console.WriteLine("> " + line.Trim());
				Console.WriteLine(State());
			}
		}
		Console.WriteLine(EngineHost.Quitting ? "EXIT quit the game." : "End of input.");
	}

	/// <summary>
	/// Builds the scene, then runs its first frame, in which every Start runs. The fly rests on the
	/// floor 3 units from Dain, facing the light switch, a plate on the floor 6.5 units from him.
	/// </summary>
	public static void BuildScene() {
		EngineHost.LoadScene();
		Box(new GameObject("School"), new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40));
		GameObject fly = new GameObject("Fly");
		// Thrust is throttle x 0.02, so at throttle 0.5 it about balances 0.001 x 9.81. It starts just
		// touching the floor.
		fly.AddComponent<Rigidbody>().mass = 0.001f;
		Box(fly, new Vector3(0, 0.049f, 0), new Vector3(0.1f, 0.1f, 0.1f));
		Box(fly, fly.transform.position, new Vector3(1, 1, 1)).isTrigger = true;
		fly.AddComponent<DetermineIfLanding>();
		fly.AddComponent<PauseMenu>();
		fly.AddComponent<Fly>();
		GameObject cameraFirst = new GameObject("CameraFirst");
		cameraFirst.AddComponent<UnityEngine.Camera>();
		cameraFirst.AddComponent<FollowFly>();
		GameObject cameraThird = new GameObject("CameraThird");
		cameraThird.AddComponent<UnityEngine.Camera>();
		cameraThird.AddComponent<ThirdPersonCamera>();
		GameObject dain = new GameObject("Dain");
		dain.transform.position = new Vector3(0, 0, -3);
		dain.AddComponent<Dain>();
		dain.AddComponent<TalkingBehavior>();
		Box(new GameObject("lightswitch"), new Vector3(0, 0.0005f, 3.5f), new Vector3(2, 0.001f, 1)).gameObject.AddComponent<LightSwitch>();
		new GameObject("FirstLight").AddComponent<Light>().enabled = false;
		new GameObject("SecondLight").AddComponent<Light>().enabled = false;
		new GameObject("TaskText").AddComponent<Text>();
		new GameObject("DescriptionText").AddComponent<Text>();
		EngineHost.Frame();
	}

	static BoxCollider Box(GameObject o, Vector3 position, Vector3 size) {
		o.transform.position = position;
		BoxCollider box = o.AddComponent<BoxCollider>();
		box.size = size;
		return box;
	}

	/// <summary>Runs one typed command; returns an error line, or null.</summary>
	public static string Run(string line) {
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) return null;
		EngineHost.ReleaseKeys();
		// The frame count N stands last: after the keys, or after a mouse axis's value.
		int countAt = words[0] == "mouse" ? 3 : words.Length - 1, frames = 1;
		bool counted = countAt > 0 && countAt < words.Length && int.TryParse(words[countAt], out frames);
		if (!counted) frames = 1;
		string rest = line.Trim().Substring(words[0].Length).Trim();
		switch (words[0]) {
		case "hold":
			foreach (string word in words.Skip(1).SkipLast(counted ? 1 : 0)) {
				if (!char.IsLetter(word[0]) || !Enum.TryParse(word, true, out KeyCode key)) return "unknown key: " + word;
				EngineHost.Held.Add(key);
			}
			break;
		case "mouse":
			if (words.Length < 3 || !"X Y ScrollWheel".Split(' ').Contains(words[1]) || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float value)) {
				return "usage: mouse X|Y|ScrollWheel VALUE [N]";
			}
			EngineHost.Axes["Mouse " + words[1]] = value;
			break;
		case "wait":
			break;
		case "click":
			EngineHost.Click = rest;
			break;
		case "slide":
			if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float slide)) return "usage: slide VALUE";
			EngineHost.Slide = slide;
			break;
		case "focus":
			if (rest != "off" && rest != "on") return "usage: focus off|on";
			EngineHost.Send("OnApplicationPause", rest == "off");
			return null;
		default:
			return "unknown command: " + line.Trim();
		}
		for (int i = 0; i < frames && !EngineHost.Quitting; i++) EngineHost.Frame();
		EngineHost.Axes.Clear();
		return null;
	}

	/// <summary>What the player would see: time, the fly, cameras, lights, texts, settings and the GUI.</summary>
	public static string State() {
		GameObject fly = GameObject.Find("Fly");
		Fly flyScript = fly.GetComponent<Fly>();
		return string.Join("\n",
			string.Format(CultureInfo.InvariantCulture, "time {0:0.00} timeScale {1}", Time.time, Time.timeScale),
			string.Format(CultureInfo.InvariantCulture, "fly at {0} rotation {1} throttle {2:0.00} landed {3} landing assistance {4}",
				fly.transform.position, fly.transform.rotation.eulerAngles, flyScript.throttle, flyScript.Landed(), flyScript.GetLandingAssistanceActive()),
			"camera " + (GameObject.Find("CameraFirst").camera.enabled ? "first" : "third") + ", third-person camera at " + GameObject.Find("CameraThird").transform.position,
			"FirstLight " + (GameObject.Find("FirstLight").light.enabled ? "on" : "off") + ", SecondLight " + (GameObject.Find("SecondLight").light.enabled ? "on" : "off"),
			"TaskText \"" + GameObject.Find("TaskText").GetComponent<Text>().text + "\", DescriptionText \"" + GameObject.Find("DescriptionText").GetComponent<Text>().text + "\"",
			string.Format(CultureInfo.InvariantCulture, "audio volume {0:0.##} pause {1}, quality level {2}", AudioListener.volume, AudioListener.pause, QualitySettings.GetQualityLevel()),
			"drawn:" + string.Concat(EngineHost.Drawn.Select(d => "\n  " + d)));
	}
}
