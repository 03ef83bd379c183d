// The game engine's plain stand-in: immediate-mode GUI calls, recorded as text for the host.
namespace UnityEngine
{
	/// <summary>Nothing is laid out, so a rectangle keeps nothing.</summary>
	public struct Rect
	{
		public Rect(float x, float y, float width, float height) { }
	}

	/// <summary>Nothing is drawn in colour, so a colour keeps nothing.</summary>
	public struct Color
	{
		public static Color white { get { return new Color(); } }
	}

	public class GUIStyle { public int fontSize; }

	public class GUISkin { public GUIStyle box = new GUIStyle(); }

	public class GUILayoutOption { }

	public static class Screen
	{
		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
	}

	public static class GUI
	{
		public static GUISkin skin = new GUISkin();
		public static Color color;
		public static void Box(Rect position, string text) { GUILayout.Draw("box", text); }
	}

	public static class GUILayout
	{
		internal static void Draw(string kind, string text) { EngineHost.Drawn.Add(kind + ": " + text); }

		/// <summary>True once for the click the host asked for: this caption, or the label just drawn.</summary>
		static bool Clicked(string text) {
			string click = EngineHost.Click;
			if (click == null || (click != text && (EngineHost.Drawn.Count == 0 || EngineHost.Drawn[^1] != "label: " + click))) return false;
			EngineHost.Click = null;
			return true;
		}

		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static void Label(string text, params GUILayoutOption[] options) { Draw("label", text); }

		public static bool Button(string text, params GUILayoutOption[] options) {
			bool clicked = Clicked(text);
			Draw("button", text);
			return clicked;
		}

		public static int Toolbar(int selected, string[] texts) {
			for (int i = 0; i < texts.Length; i++) {
				if (EngineHost.Click == texts[i] && Clicked(texts[i])) selected = i;
			}
			Draw("toolbar", string.Join(" | ", texts) + " (" + texts[selected] + ")");
			return selected;
		}

		/// <summary>Returns the value the host slid to, if any, otherwise the value given.</summary>
		public static float HorizontalSlider(float value, float leftValue, float rightValue) {
			if (EngineHost.Slide.HasValue) value = System.Math.Clamp(EngineHost.Slide.Value, leftValue, rightValue);
			EngineHost.Slide = null;
			Draw("slider", value.ToString("0.##"));
			return value;
		}
	}
}
