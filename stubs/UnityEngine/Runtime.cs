// A plain stand-in for the Unity engine (not the engine): time, input, screen, log, levels and GUI
// labels. The members marked as the host's are set or read by the start and the tests.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Time {
		public static float timeScale { get; set; } = 1f;
		public static float deltaTime { get { return Host.FrameTime * timeScale; } }
	}

	public static class Input {
		internal static readonly HashSet<string> s_buttons = new HashSet<string>();
		internal static bool s_mouseDown;

		// Set by the host.
		public static Vector3 mousePosition { get; set; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_mouseDown; }
		public static bool GetButton(string buttonName) { return s_buttons.Contains(buttonName); }
		// The host's: holds or releases a button.
		public static void SetButton(string buttonName, bool held) { if (held) s_buttons.Add(buttonName); else s_buttons.Remove(buttonName); }
		// The host's: the mouse button goes down in the next frame.
		public static void PressMouse() { s_mouseDown = true; }
	}

	public static class Screen {
		public static int width { get; } = 1280;
		public static int height { get; } = 720;
	}

	public static class Debug {
		// The host's: where the lines go.
		public static Action<string> Output = Console.WriteLine;

		public static void Log(object message) { Output?.Invoke("" + message); }
		public static void LogWarning(object message) { Output?.Invoke("Warning: " + message); }
		public static void LogError(object message) { Output?.Invoke("Error: " + message); }
	}

	public static class Application {
		// Takes effect at the end of the frame.
		public static void LoadLevel(string name) { Host.s_nextLevel = name; }
	}

	public static class GUI {
		// The host's: the labels drawn in the last frame.
		public static readonly List<(Rect rect, string text)> Labels = new List<(Rect rect, string text)>();

		public static void Label(Rect position, string text, GUIStyle style) { Labels.Add((position, text)); }
	}

	public class GUIStyle {
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	public class GUIStyleState {
		public Color textColor;
	}

	public enum TextAnchor { UpperLeft, UpperCenter, MiddleLeft }
}
