// The game engine's plain stand-in: time, input, settings, and EngineHost, the part a host program
// calls to load a scene and run its frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public enum KeyCode
	{
		None, Escape,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow,
	}

	public static class Time
	{
		public static float timeScale = 1, deltaTime, time;
	}

	public static class Input
	{
		public static bool GetKey(KeyCode key) { return EngineHost.Held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return GetKey(key) && !EngineHost.heldBefore.Contains(key); }
		public static bool GetKeyDown(string name) { return GetKeyDown(Enum.Parse<KeyCode>(name, true)); }
		public static float GetAxis(string axisName) { return EngineHost.Axes.GetValueOrDefault(axisName); }
	}

	/// <summary>Levels 0 to 5; stepping stops at either end.</summary>
	public static class QualitySettings
	{
		internal static int level;
		public static int GetQualityLevel() { return level; }
		public static void IncreaseLevel() { level = Math.Min(level + 1, 5); }
		public static void DecreaseLevel() { level = Math.Max(level - 1, 0); }
	}

	public static class AudioListener
	{
		public static float volume;
		public static bool pause;
	}

	public static class Application
	{
		public static string persistentDataPath {
			get { Directory.CreateDirectory(EngineHost.DataPath); return EngineHost.DataPath; }
		}
		public static void Quit() { EngineHost.Quitting = true; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	/// <summary>What the host program that plays the engine's part calls and sets.</summary>
	public static class EngineHost
	{
		const float FixedStep = 0.02f;
		/// <summary>Keys held in the next frame, and the mouse axes' values.</summary>
		public static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
		public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
		/// <summary>The caption to click, and the value the slider drawn returns, in the next frame.</summary>
		public static string Click;
		public static float? Slide;
		/// <summary>What OnGUI drew in the last frame.</summary>
		public static readonly List<string> Drawn = new List<string>();
		public static bool Quitting;
		public static string DataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "fly");
		internal static HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();
		internal static List<GameObject> objects = new List<GameObject>();
		static float backlog;

		/// <summary>Starts the engine's state afresh, before the scene's objects are made.</summary>
		public static void LoadScene() {
			objects = new List<GameObject>();
			Time.timeScale = 1;
			Time.time = Time.deltaTime = backlog = 0;
			ReleaseKeys();
			Axes.Clear();
			Drawn.Clear();
			Click = null;
			Slide = null;
			Quitting = false;
			Physics.Reset();
			QualitySettings.level = 3;
			AudioListener.volume = 1;
			AudioListener.pause = false;
		}

		/// <summary>Lets go of every key, so the next keys held are pressed anew.</summary>
		public static void ReleaseKeys() {
			Held.Clear();
			heldBefore.Clear();
		}

		/// <summary>
		/// Runs Start once on each new behaviour, then FixedUpdate and a physics step for each 0.02 s
		/// of scaled time, then Update, LateUpdate and OnGUI on every object.
		/// </summary>
		public static void Frame() {
			foreach (MonoBehaviour b in Behaviours()) {
				if (!b.started) {
					b.started = true;
					Call(b, "Start");
				}
			}
			Time.deltaTime = FixedStep * Time.timeScale;
			Time.time += Time.deltaTime;
			for (backlog += Time.deltaTime; backlog > FixedStep * 0.999f; backlog -= FixedStep) {
				Send("FixedUpdate");
				Physics.Step(FixedStep);
			}
			Send("Update");
			Send("LateUpdate");
			Drawn.Clear();
			Send("OnGUI");
			Click = null;
			Slide = null;
			heldBefore = new HashSet<KeyCode>(Held);
		}

		/// <summary>Sends a message to every object, in the order objects and components were made.</summary>
		public static void Send(string methodName, object value = null) {
			foreach (MonoBehaviour b in Behaviours()) {
				if (b.enabled) Call(b, methodName, value);
			}
		}

		static List<MonoBehaviour> Behaviours() {
			var all = new List<MonoBehaviour>();
			foreach (GameObject o in objects) {
				foreach (Component c in o.components) {
					if (c is MonoBehaviour b) all.Add(b);
				}
			}
			return all;
		}

		/// <summary>Calls an instance method of any access, if the behaviour has one; what it throws is logged.</summary>
		internal static void Call(MonoBehaviour b, string methodName, object value = null) {
			MethodInfo m = b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null) return;
			try {
				m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
			} catch (Exception e) {
				Debug.Log(e);
			}
		}
	}
}
