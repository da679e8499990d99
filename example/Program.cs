using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part on its stand-in. It loads the levels, runs frames, feeds the
/// commands' input and the UI's events to the game, and prints what the game shows.
/// </summary>
public class Player {
	const float FadeTime = 1f;

	readonly TextWriter m_out;
	FadeOutPanelEventHandler m_fading;
	int m_fadeEnd;

	public Player(TextWriter output) {
		m_out = output;
		Debug.Output = output.WriteLine;
		Host.LevelBuilder = name => {
			m_out.WriteLine("Level: " + name);
			Levels.Build(name);
		};
		Host.Load("TitleScene");
	}

	public static void Main() {
		Player player = new Player(Console.Out);
		string line;
		while ((line = Console.ReadLine()) != null) player.Execute(line);
	}

	public void Execute(string line) {
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try {
			switch (w.Length > 0 ? w[0] : "") {
			case "": break;
			case "wait": Wait(Number(w[1])); break;
			case "mouse": Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]), 0f); break;
			case "click": Click(w.Length > 1 ? w[1] : null); break;
			case "drag": Drag(new Vector3(Number(w[1]), Number(w[2]), 0f)); break;
			case "jump": Input.SetButton("Jump", w[1] == "on"); break;
			case "look": Look(); break;
			default: m_out.WriteLine("Unknown command: " + line); break;
			}
		} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) {
			m_out.WriteLine("Cannot read: " + line);
		}
	}

	static float Number(string s) {
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// One frame; the fade-out panel's animation ends FadeTime after its trigger, with its event.
	/// </summary>
	public void Frame() {
		Host.Step();
		FadeOutPanelEventHandler fade = UnityEngine.Object.FindObjectOfType<FadeOutPanelEventHandler>();
		Animator animator = fade != null ? fade.GetComponent<Animator>() : null;
		if (animator != null && animator.GetTrigger("TriggerFadeOut")) {
			animator.ResetTrigger("TriggerFadeOut");
			m_fading = fade;
			m_fadeEnd = Host.FrameCount + (int)(FadeTime / Host.FrameTime);
		}
		if (m_fading && Host.FrameCount >= m_fadeEnd) {
			FadeOutPanelEventHandler ended = m_fading;
			m_fading = null;
			ended.FadeOutFinished();
		}
	}

	void Wait(float seconds) {
		for (int i = (int)Math.Round(seconds / Host.FrameTime); i > 0; i--) Frame();
		foreach ((Rect rect, string text) label in GUI.Labels) {
			m_out.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0} at ({1:F0}, {2:F0})", label.text, label.rect.x, label.rect.y));
		}
	}

	void Click(string element) {
		Input.PressMouse();
		if (element != null) {
			GameObject go = GameObject.Find(element);
			if (go != null && Levels.Clicks.ContainsKey(element)) Levels.Clicks[element]();
			else m_out.WriteLine("No active " + element + " to click.");
		}
		Frame();
	}

	/// <summary>
	/// Drags the top item icon from where it is, as the UI sends it: begin, a drag event a frame, end.
	/// </summary>
	void Drag(Vector3 to) {
		ItemUIManager ui = ItemUIManager.Instance;
		if (!ui || ui.goItemList.Count == 0) {
			m_out.WriteLine("No item icon to drag.");
			return;
		}
		DragScript icon = ui.goItemList[0].GetComponent<DragScript>();
		Image image = icon.GetComponent<Image>();
		Vector3 from = icon.transform.position;
		Input.mousePosition = from;
		icon.OnDragStartEvent(image);
		Frame();
		for (int i = 1; i <= 10; i++) {
			Input.mousePosition = Vector3.Lerp(from, to, i / 10f);
			icon.OnDragEvent(image);
			Frame();
		}
		icon.OnDragEndEvent(image);
		Frame();
	}

	void Look() {
		foreach (GameObject go in Host.Objects) {
			if (!go.activeInHierarchy) continue;
			SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
			Image image = go.GetComponent<Image>();
			if ((sprite != null && sprite.enabled) || (image != null && image.enabled)) m_out.WriteLine("  " + go.name + " at " + go.transform.position);
		}
	}
}
