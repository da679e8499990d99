using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PelmeVo;

/// <summary>
/// The game's four levels, built as their scenes would hold them.
/// </summary>
public static class Levels {
	/// <summary>
	/// The UI's click handlers of the level, by element name.
	/// </summary>
	public static readonly Dictionary<string, Action> Clicks = new Dictionary<string, Action>();

	/// <summary>
	/// Handlers of the previous level are always cleared first. Credits builds nothing, and an
	/// unknown name only logs an error.
	/// </summary>
	public static void Build(string name) {
		Clicks.Clear();
		switch (name) {
		case "TitleScene": Title(); break;
		case "MainGame": MainGame(); break;
		case "Result": Result(); break;
		case "Credits": break;
		default: Debug.LogError("Level '" + name + "' couldn't be loaded."); break;
		}
	}

	/// <summary>
	/// x and y are world coordinates. The position is set after parenting, so the local offset is
	/// worked out from the parent's position.
	/// </summary>
	static GameObject New(string name, float x, float y, GameObject parent = null) {
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform);
		go.transform.position = new Vector3(x, y, 0f);
		return go;
	}

	static T Load<T>(string path) where T : UnityEngine.Object {
		return (T)Resources.Load(path);
	}

	static void Title() {
		TitleScript title = New("Title", 640, 500).AddComponent<TitleScript>();
		title.goStartButton = New("Start", 640, 300);
		title.goStartButton.AddComponent<Image>();
		title.goCreditsButton = New("Credits", 640, 200);
		title.goCreditsButton.AddComponent<Image>();
		title.goFadeOut = New("FadeOutPanel", 640, 360);
		title.goFadeOut.AddComponent<Animator>();
		title.goFadeOut.AddComponent<FadeOutPanelEventHandler>().ts = title;
		// Keys must equal the element names above, since clicks are looked up by name.
		Clicks["Start"] = title.StartButtonPress;
		Clicks["Credits"] = title.CreditsButtonPress;

		GameObject music = New("Music", 0, 0);
		AudioSource bgm = music.AddComponent<AudioSource>();
		bgm.clip = Load<AudioClip>("Sound/BGM");
		bgm.loop = true;
		music.AddComponent<SoundController>();
	}

	static void MainGame() {
		MainCamera().AddComponent<CameraManager>();

		GameObject watcher = New("DisasterWatcher", 0, 0);
		DisasterWatcher dw = watcher.AddComponent<DisasterWatcher>();
		dw.prefabMeteo = Load<GameObject>("Effect/Meteo");
		dw.prefabOyaji = Load<GameObject>("Effect/Oyaji");
		dw.soundObject = Load<GameObject>("Prefab/DisasterSound");
		Disaster meteo = Disaster("Meteo", -6, 3, watcher);
		meteo.gameObject.AddComponent<BoxCollider2D>().size = new Vector3(3f, 2f, 0f);
		Disaster oyaji = Disaster("Oyaji", 6, -3, watcher);
		oyaji.gameObject.AddComponent<CircleCollider2D>().radius = 1.5f;
		// Both colliders start off and are on once a disaster breaks out. Each must be added
		// before this line, as collider2D finds the one already there.
		meteo.collider2D.enabled = oyaji.collider2D.enabled = false;

		GameManager gm = New("GameManager", 0, 0).AddComponent<GameManager>();
		gm.m_DisasterList.Add(new GameManager.DisasterData { disaster = meteo, startTime = 10f });
		gm.m_DisasterList.Add(new GameManager.DisasterData { disaster = oyaji, startTime = 30f });

		// Two rows of three, each linked both ways to its neighbours.
		Waypoint[] points = new Waypoint[6];
		for (int i = 0; i < 6; i++) {
			// x is (i % 3 - 1) * 6, which gives -6, 0 or 6, and y is 3 for the top row and -3
			// below, so i = 4 sits at (0, -3). Each point links only to its left and upper
			// neighbours, so every pair is linked exactly once.
			points[i] = New("Waypoint" + i, (i % 3 - 1) * 6, i < 3 ? 3 : -3).AddComponent<Waypoint>();
			if (i % 3 > 0) Link(points[i], points[i - 1]);
			if (i >= 3) Link(points[i], points[i - 3]);
		}

		// 3 + 3 + 1 + 2 = 9 humans, the survivor count a round starts with.
		Resources.SetFields(New("NPCManager", 0, 0).AddComponent<NPCManager>(), """
			{"m_npcPrefab": "Prefab/Human", "m_audioClipList": ["Sound/Death"], "m_npcResourceList": [
				{"m_type": "Man", "m_count": 3}, {"m_type": "Woman", "m_count": 3},
				{"m_type": "King", "m_count": 1}, {"m_type": "ManFat", "m_count": 2}]}
			""");
		Resources.SetFields(New("ItemController", 0, 0).AddComponent<ItemController>(), """{"m_itemPrefab": "Prefab/Item", "m_slotMax": 3}""");

		// The item bar, in screen pixels.
		GameObject bar = New("SideBar", 0, 0);
		New("OffScreenPos", 1200, -100, bar);
		New("NowPos", 1200, 560, bar);
		New("HoldPos", 1200, 440, bar);
		New("NextPos", 1200, 320, bar);
		New("TestButton", 1200, 100, bar).AddComponent<Image>();
		GameObject field = New("Field", 640, 360);
		GameObject ui = New("ItemUI", 0, 0);
		AudioSource se = ui.AddComponent<AudioSource>();
		se.clip = Load<AudioClip>("Sound/Item");
		se.playOnAwake = false;
		ItemUIManager uim = ui.AddComponent<ItemUIManager>();
		uim.goFieldPanel = field;
		uim.goSideBar = bar;
		Clicks["Field"] = uim.OnClickField;
		Clicks["TestButton"] = uim.TestAddItem;
	}

	static GameObject MainCamera() {
		GameObject cam = New("Main Camera", 0, 0);
		cam.transform.position = new Vector3(0f, 0f, -10f);
		cam.AddComponent<Camera>();
		return cam;
	}

	static Disaster Disaster(string name, float x, float y, GameObject watcher) {
		GameObject go = New(name, x, y, watcher);
		go.tag = "Disaster";
		SpriteRenderer sprite = go.AddComponent<SpriteRenderer>();
		sprite.enabled = false;
		sprite.color = new Color(1f, 1f, 1f, 0.5f);
		return go.AddComponent<Disaster>();
	}

	static void Link(Waypoint a, Waypoint b) {
		a.m_LinkedPointList.Add(b);
		b.m_LinkedPointList.Add(a);
	}

	static void Result() {
		MainCamera();
		string[] markers = { "HumanKing", "HumanNormal", "HumanNormalWoman", "HumanFat" };
		// Rows run down from y 3 in steps of 1.5, in the order the scores are drawn: King, man,
		// woman, fat.
		for (int i = 0; i < markers.Length; i++) New(markers[i], -5, 3 - i * 1.5f).AddComponent<SpriteRenderer>();
		New("ResultManager", 0, 0).AddComponent<ResultManager>();
	}
}
