/*
 * Plays each job of the game through the Player's text commands on the fresh world GameTest
 * builds, then checks the level, the GUI labels, the objects present and private fields read by
 * reflection. "wait" counts frame time, while Until counts game time. So with Jump held (timeScale
 * 3), a one-second wait moves the game on three seconds. The helpers list the humans under the NPC
 * manager, name a human's current state, and match the item bar against the item queue.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PelmeVo;
using QuavaRen;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// One test a job of the game, played through the start.
/// </summary>
public class JobTests : GameTest {
	/// <summary>
	/// The icon clone name expected for each item kind; a kind not listed here makes BarShows throw
	/// KeyNotFoundException.
	/// </summary>
	static readonly Dictionary<EItemType, string> s_icons = new Dictionary<EItemType, string> {
		{ EItemType.RiceBall, "ItemIcon_Onigiri(Clone)" }, { EItemType.Money, "ItemIcon_Money(Clone)" }, { EItemType.Rabbit, "ItemIcon_Usagi(Clone)" },
	};

	static NPCAI[] Humans() {
		return NPCManager.Instance.GetComponentsInChildren<NPCAI>();
	}

	/// <summary>
	/// Reads the private state machine and returns the name of the current state's method, such as
	/// "State_Escape"; with no current state it throws NullReferenceException.
	/// </summary>
	static string State(NPCAI npc) {
		return ((FSMState)Field(npc, "m_fsmState")).CurrentState.Method.Name;
	}

	/// <summary>
	/// The icons must match the queue in count, order and kind, and each must still be alive, since
	/// an engine object tests false once destroyed.
	/// </summary>
	static void BarShows(EItemType[] queue) {
		List<GameObject> icons = ItemUIManager.Instance.goItemList;
		Assert.Equal(queue.Select(k => s_icons[k]), icons.Select(i => i.name));
		Assert.All(icons, i => Assert.True(i));
	}

	[Fact]
	public void Start_fades_out_then_loads_MainGame() {
		Run("click Start");
		// Clicking Start removes both title buttons at once, before the fade ends.
		Assert.Null(GameObject.Find("Start"));
		Assert.Null(GameObject.Find("Credits"));
		// The level is still the title after 0.9 s and MainGame by 1.1 s, so the fade and load
		// finish between the two.
		Run("wait 0.9");
		Assert.Equal("TitleScene", Host.Level);
		Run("wait 0.2");
		Assert.Equal("MainGame", Host.Level);
		Assert.Contains("Title Fade out finished", Out.ToString());
	}

	[Fact]
	public void Credits_fades_out_then_loads_the_empty_Credits() {
		Run("click Credits", "wait 1.1");
		Assert.Equal("Credits", Host.Level);
		Assert.Equal(new[] { "Music" }, Host.Objects.Select(o => o.name));
	}

	[Fact]
	public void Music_plays_across_levels_and_a_second_copy_goes() {
		SoundController music = SoundController.Instance;
		Assert.True(music.GetComponent<AudioSource>().isPlaying);
		Play();
		// Reloading the title brings its own music object; the first must stay the instance, alone
		// and still playing.
		Application.LoadLevel("TitleScene");
		Run("wait 0.1");
		Assert.Same(music, SoundController.Instance);
		Assert.Single(Object.FindObjectsOfType<SoundController>());
		Assert.True(music.GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void Round_counts_down_to_the_end_of_the_world_then_Result() {
		Play();
		GameManager gm = Find<GameManager>();
		// After the first frames the counter reads 119 and a fraction, and nine humans live.
		Assert.Matches("Time to Catastrophe:119\\.\\d\\d\\|Survivors of Mankind:9", Labels());
		// Waiting 0.1 s past the rest time shows the counter held at 0.00 under the end banner;
		// Result then loads between 2.8 and 3.0 s later.
		Run("wait " + (gm.getRestTime() + 0.1f));
		Assert.Contains("Time to Catastrophe:0.00", Labels());
		Assert.Contains("The End of the World", Labels());
		Run("wait 2.8");
		Assert.Equal("MainGame", Host.Level);
		Run("wait 0.2");
		Assert.Equal("Result", Host.Level);
	}

	[Fact]
	public void Holding_Jump_runs_the_game_three_times_faster() {
		Play();
		GameManager gm = Find<GameManager>();
		float rest = gm.getRestTime();
		// One second with Jump held runs three game seconds, so rest drops by 3; after release the
		// next second takes 1, for 4 in all.
		Run("jump on", "wait 1");
		Assert.Equal(3f, Time.timeScale);
		Assert.Equal(rest - 3f, gm.getRestTime(), 2);
		Run("jump off", "wait 1");
		Assert.Equal(rest - 4f, gm.getRestTime(), 2);
	}

	[Fact]
	public void A_disaster_counts_down_after_its_start_time_breaks_out_and_goes() {
		Play();
		Disaster meteo = GameObject.Find("Meteo").GetComponent<Disaster>();
		// With Jump held, 3.2 s of waiting is 9.6 game seconds and 3.4 s is 10.2, so the meteor
		// shows between the two.
		Run("jump on", "wait 3.2");
		Assert.False(meteo.renderer.enabled);
		Run("wait 0.2");
		Assert.True(meteo.renderer.enabled);
		Vector3 at = Screen(meteo.transform.position);
		// The countdown label sits at the meteor's screen point, its y flipped against the
		// 720-pixel height since GUI rows count from the top.
		Assert.Contains(GUI.Labels, l => l.text == meteo.m_ReadyTimer.ToString("F2") && l.rect.x == at.x && l.rect.y == 720 - at.y);
		// The countdown lasts about 60 game seconds.
		Assert.InRange(Until(meteo.isBreakout), 59.5f, 60.5f);
		Game.Frame();
		Assert.True(meteo.collider2D.enabled);
		Assert.Equal(0.7f, ((SpriteRenderer)meteo.renderer).color.a, 3);
		// About 3 game seconds after breaking out, the disaster is gone.
		Assert.InRange(Until(() => !meteo), 2.9f, 3.1f);
	}

	[Fact]
	public void A_disaster_is_announced_then_sounds_and_shakes_the_camera() {
		Play();
		Disaster meteo = GameObject.Find("Meteo").GetComponent<Disaster>();
		Run("jump on");
		Until(() => GameObject.Find("DisasterParent"));
		Transform effect = GameObject.Find("DisasterParent").transform.GetChild(0);
		Assert.Equal("Meteo(Clone)", effect.name);
		Near(meteo.transform.position, effect.position);
		// The announcement comes when 1.4 to 1.5 s of countdown remain, as an effect clone under
		// DisasterParent at the disaster's place.
		Assert.InRange(meteo.m_ReadyTimer, 1.4f, 1.5f);
		Until(() => GameObject.Find("DisasterSound(Clone)"));
		Assert.True(meteo.collider2D.enabled);
		Assert.True(GameObject.Find("DisasterSound(Clone)").GetComponent<AudioSource>().isPlaying);
		Game.Frame();
		// The frame after the sound starts, the camera has left (0, 0, -10): the shake.
		Assert.NotEqual(new Vector3(0f, 0f, -10f), GameObject.Find("Main Camera").transform.position);
		Assert.InRange(Until(() => !effect), 3.3f, 3.6f);
		Until(() => GameObject.Find("DisasterParent"));
		Assert.Equal("Oyaji(Clone)", GameObject.Find("DisasterParent").transform.GetChild(0).name);
		// A sound object with no source goes at once, with no error.
		new GameObject("Silent").AddComponent<SoundDestroyer>();
		Game.Frame();
		Assert.Null(GameObject.Find("Silent"));
		Assert.DoesNotContain("Error:", Out.ToString());
	}

	[Fact]
	public void Humans_of_each_kind_stand_on_waypoints_then_walk() {
		Play();
		NPCAI[] npcs = Humans();
		// Three men, three women, one king and two fat men; each starts on a waypoint with sorting
		// order 10 plus its kind's enum value.
		Assert.Equal(new[] { 3, 3, 1, 2 }, new[] { ENPCType.Man, ENPCType.Woman, ENPCType.King, ENPCType.ManFat }.Select(k => npcs.Count(n => n.NPCType == k)));
		Vector3[] points = Object.FindObjectsOfType<Waypoint>().Select(w => w.transform.position).ToArray();
		foreach (NPCAI npc in npcs) {
			Assert.Contains(npc.transform.position, points);
			Assert.Equal(10 + (int)npc.NPCType, npc.GetComponentInChildren<SpriteRenderer>().sortingOrder);
			Assert.Equal(1f, npc.GetComponent<CircleCollider2D>().radius);
			Assert.NotNull(npc.GetComponentInChildren<Animator>());
		}
		Vector3[] before = npcs.Select(n => n.transform.position).ToArray();
		Run("wait 3.5");
		// After 3.5 s at least one human is escaping off the waypoints, and 10 s later at least
		// five of nine have moved.
		Assert.Contains(npcs, n => State(n) == "State_Escape" && !points.Contains(n.transform.position));
		Run("wait 10");
		Assert.True(npcs.Where((n, i) => n.transform.position != before[i]).Count() >= 5);
	}

	[Fact]
	public void A_human_in_a_breaking_out_disaster_dies_rises_and_goes() {
		Play();
		Disaster meteo = GameObject.Find("Meteo").GetComponent<Disaster>();
		Run("jump on");
		Until(() => meteo.collider2D.enabled);
		Run("jump off");
		NPCAI npc = Humans().First(n => !n.IsDead);
		// Placed 1.5 right and 1 up from the meteor once its collider is on; Jump is released so
		// the later timings run at scale 1.
		npc.transform.position = meteo.transform.position + new Vector3(1.5f, 1f, 0f);
		Game.Frame();
		Assert.True(npc.IsDead);
		Assert.True(npc.GetComponentInChildren<Animator>().GetBool("isDead"));
		Assert.False(npc.collider2D.enabled);
		Assert.Equal(Humans().Count(n => !n.IsDead), NPCManager.Instance.CurrentCount);
		AudioSource se = NPCManager.Instance.GetComponent<AudioSource>();
		// Resources.Load caches by path, so getting the same clip object shows the death sound was
		// played.
		Assert.Same(Resources.Load("Sound/Death"), se.clip);
		Assert.True(se.isPlaying);
		float y = npc.transform.position.y;
		Run("wait 1");
		// The dead human rises 0.5 in one second, then goes about 2 game seconds after that.
		Assert.Equal(y + 0.5f, npc.transform.position.y, 2);
		Assert.InRange(Until(() => !npc), 1.9f, 2.1f);
	}

	[Fact]
	public void With_no_survivors_mankind_is_extinct_and_the_title_returns() {
		Play();
		Run("jump on");
		foreach (NPCAI npc in Humans()) Object.Destroy(npc.gameObject);
		Run("wait 0.1");
		Assert.Contains("Extinction...", Labels());
		Assert.Contains("Survivors of Mankind:0", Labels());
		Run("wait 2.8");
		Assert.Equal("MainGame", Host.Level);
		Run("wait 0.2");
		Assert.Equal("TitleScene", Host.Level);
		// The title returns 2.8 to 3.0 s after extinction with timeScale back to 1, though Jump
		// was never released.
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void The_bar_slides_the_queued_items_icons_into_place() {
		Play();
		BarShows(ItemController.Instance.ItemSlot);
		Assert.True(ItemUIManager.Instance.goItemList[0].transform.position.y < 500f);
		Run("wait 1");
		string[] places = { "NowPos", "HoldPos", "NextPos" };
		// Within a second all three icons slide from below y 500 onto NowPos, HoldPos and NextPos,
		// to 0.05.
		for (int i = 0; i < 3; i++) Near(GameObject.Find(places[i]).transform.position, ItemUIManager.Instance.goItemList[i].transform.position);
		Assert.Null(GameObject.Find("TestButton"));
	}

	[Fact]
	public void Dropping_the_top_icon_puts_its_item_under_the_drop() {
		Play();
		Run("wait 1");
		EItemType[] queue = ItemController.Instance.ItemSlot;
		GameObject top = ItemUIManager.Instance.goItemList[0];
		// An icon below the top doesn't move, and its drop uses no item.
		DragScript second = ItemUIManager.Instance.goItemList[1].GetComponent<DragScript>();
		Image image = second.GetComponent<Image>();
		Vector3 at = second.transform.position;
		Input.mousePosition = at;
		second.OnDragStartEvent(image);
		Input.mousePosition = new Vector3(800f, 400f, 0f);
		second.OnDragEvent(image);
		second.OnDragEndEvent(image);
		Assert.Equal(at, second.transform.position);
		Assert.Null(Find<Item>());
		Assert.Equal(queue, ItemController.Instance.ItemSlot);
		Run("drag 800 400");
		Item item = Find<Item>();
		Assert.Equal(queue[0], item.ItemType);
		// The drop at screen (800, 400) is (160, 40) pixels from the 640 x 360 centre, at 72
		// pixels per unit.
		Near(new Vector3(160f / 72f, 40f / 72f, 0f), item.transform.position);
		Assert.NotNull(item.GetComponentInChildren<SpriteRenderer>());
		Assert.Equal(SingletonJava<ItemParameterManager>.Instance.FindData(queue[0]).m_collisionSize, item.GetComponent<CircleCollider2D>().radius);
		Assert.False(top);
		// The used icon is destroyed and the queue shifts up by one.
		Assert.Equal(queue.Skip(1), ItemController.Instance.ItemSlot.Take(2));
		BarShows(ItemController.Instance.ItemSlot);
		Assert.True(GameObject.Find("ItemUI").GetComponent<AudioSource>().isPlaying);
		// The next icon is on top now, and can be dragged.
		Run("wait 1", "drag 400 300");
		Assert.Equal(2, Object.FindObjectsOfType<Item>().Length);
	}

	[Fact]
	public void Clicking_the_field_puts_the_top_item_under_the_pointer() {
		Play();
		EItemType first = ItemController.Instance.ItemSlot[0];
		Run("mouse 400 300", "click Field");
		Item item = Find<Item>();
		Assert.Equal(first, item.ItemType);
		// Screen (400, 300) is (-240, -60) pixels from the centre, so the item lands at (-240 /
		// 72, -60 / 72).
		Near(new Vector3(-240f / 72f, -60f / 72f, 0f), item.transform.position);
		BarShows(ItemController.Instance.ItemSlot);
	}

	[Fact]
	public void An_item_flashes_at_the_end_of_its_life_then_goes() {
		Play();
		Run("mouse 640 360", "click Field");
		Item item = Find<Item>();
		GameObject model = item.transform.GetChild(0).gameObject;
		float life = ((Timer)Field(item, "m_existTimer")).TimeDuration;
		Assert.InRange(life, 8f, 12f);
		float visible = Until(() => !model.activeInHierarchy);
		// The model hides at 80 % of the life, within 0.15 s of frame steps, and the item goes at
		// the full life: for 10 s, about 8 s and 10 s.
		Assert.InRange(visible, life * 0.8f, life * 0.8f + 0.15f);
		Assert.InRange(visible + Until(() => !item), life - 0.05f, life + 0.05f);
	}

	[Fact]
	public void A_human_touching_a_favourite_item_walks_to_it_until_it_is_gone() {
		Play();
		EItemType kind = ItemController.Instance.ItemSlot[0];
		NPCAI npc = Humans().First(n => SingletonJava<NPCParameterManager>.Instance.FindNPCData(n.NPCType).m_favoriteItemList.Contains(kind));
		// The item lands 2.5 units right of the first human whose favourites include the top kind.
		Vector3 at = Screen(npc.transform.position + new Vector3(2.5f, 0f, 0f));
		Run("mouse " + at.x + " " + at.y, "click Field");
		Item item = Find<Item>();
		Game.Frame();
		Assert.Equal("State_Favorite", State(npc));
		float gap = Vector3.Distance(npc.transform.position, item.transform.position);
		Run("wait 2");
		// The gap shrinks by 1 over 2 s, so the human walks 0.5 units per second toward the item.
		Assert.Equal(gap - 1f, Vector3.Distance(npc.transform.position, item.transform.position), 2);
		Until(() => !item);
		Game.Frame();
		Assert.NotEqual("State_Favorite", State(npc));
	}

	[Fact]
	public void Result_shows_the_survivors_per_kind_with_points_and_a_click_returns_to_the_title() {
		Play();
		GameManager gm = Find<GameManager>();
		Run("jump on");
		Until(gm.isTimeOver);
		Game.Frame();
		int survivors = NPCManager.Instance.CurrentCount;
		Run("jump off");
		Until(() => Host.Level == "Result");
		Game.Frame();
		List<NPCScore> scores = NPCManager.ScoreList;
		Assert.Equal(survivors, scores.Sum(s => s.m_count));
		string[] markers = { "HumanNormal", "HumanNormalWoman", "HumanKing", "HumanFat" };
		foreach (NPCScore s in scores) {
			// Each kind's labels sit on its marker's row; the markers are indexed by the kind's
			// enum value.
			float y = 720 - Screen(GameObject.Find(markers[(int)s.m_type]).transform.position).y;
			Assert.Contains(GUI.Labels, l => l.text == "x " + s.m_count && l.rect.y == y);
			Assert.Contains(GUI.Labels, l => l.text == (s.m_count * 100).ToString() && l.rect.y == y);
		}
		// Each survivor scores 100 and the last label is the total; a click returns to the title
		// within 0.05 s.
		Assert.Equal((survivors * 100).ToString(), GUI.Labels.Last().text);
		Run("click", "wait 0.05");
		Assert.Equal("TitleScene", Host.Level);
	}

	[Fact]
	public void Hold_takes_the_next_item_and_swaps_it_back_later() {
		Play();
		ItemController items = ItemController.Instance;
		EItemType[] queue = items.ItemSlot;
		// From [q0, q1, q2] the first Hold keeps q0 and leaves [q1, q2, ...]; the second keeps q1
		// and puts q0 back on top: [q0, q2, ...].
		items.Hold();
		Assert.Equal(queue[0], Field(items, "m_hold"));
		Assert.Equal(queue.Skip(1), items.ItemSlot.Take(2));
		Assert.Equal(3, items.ItemSlot.Length);
		items.Hold();
		Assert.Equal(queue[1], Field(items, "m_hold"));
		Assert.Equal(new[] { queue[0], queue[2] }, items.ItemSlot.Take(2));
	}

	[Fact]
	public void The_PopItem_menu_and_the_test_button_add_items() {
		Play();
		// Single throws unless exactly one private method carries the PopItem context menu.
		MethodInfo menu = typeof(ItemController).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
			.Single(m => m.GetCustomAttribute<ContextMenu>()?.menuItem == "PopItem");
		menu.Invoke(ItemController.Instance, null);
		Vector3 p = Find<Item>().transform.position;
		Assert.InRange(p.x, -7f, 7f);
		Assert.InRange(p.y, -3f, 3f);
		ItemUIManager.Instance.RemoveTop();
		// After the top icon goes, the test add fills the bar back to three, a rice ball icon
		// last.
		ItemUIManager.Instance.TestAddItem();
		Assert.Equal(3, ItemUIManager.Instance.goItemList.Count);
		Assert.Equal("ItemIcon_Onigiri(Clone)", ItemUIManager.Instance.goItemList[2].name);
	}
}
