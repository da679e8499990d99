/*
 * Checks the parts the game jobs rest on, each alone: Timer, FSMState, waypoint routes, item
 * placing with an empty queue, Result scoring, the singletons and GameUtility. Some tests build
 * objects directly; others play first so the managers exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelmeVo;
using QuavaRen;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class RuleTests : GameTest {
	[Fact]
	public void Timer_draws_random_durations_pauses_and_reports_progress() {
		for (int i = 0; i < 20; i++) {
			Timer random = new Timer(5f, 2f);
			Assert.InRange(random.TimeDuration, 2f, 5f);
			random.Reset();
			Assert.InRange(random.TimeLeft, 2f, 5f);
		}
		Timer fixedTimer = new Timer(3f, 3f);
		fixedTimer.Reset();
		Assert.Equal(3f, fixedTimer.TimeLeft);
		Timer timer = new Timer(1f);
		// Each Update here adds 1/60 s, so 15 updates on a 1 s timer give 0.25 elapsed.
		for (int i = 0; i < 15; i++) timer.Update();
		Assert.Equal(0.25f, timer.TimePercent, 3);
		Assert.Equal(0.25f, timer.TimeElapsed, 3);
		timer.Pause();
		// Paused, 60 updates still leave 0.75 s; resumed, 60 more finish it with TimeLeft stopped
		// at 0.
		for (int i = 0; i < 60; i++) timer.Update();
		Assert.Equal(0.75f, timer.TimeLeft, 3);
		timer.Resume();
		for (int i = 0; i < 60; i++) timer.Update();
		Assert.True(timer.IsElapsed());
		Assert.Equal(0f, timer.TimeLeft);
		timer.Pause();
		Assert.False(timer.IsElapsed());
		// A negative duration is elapsed at once and logs a line containing "negative".
		Timer negative = new Timer(-1f, -2f);
		Assert.True(negative.IsElapsed());
		Assert.Contains("negative", Out.ToString());
	}

	[Fact]
	public void FSMState_ends_the_old_state_before_beginning_the_new_one_unless_locked() {
		FSMState fsm = new FSMState();
		List<string> log = new List<string>();
		Action a = () => log.Add("a"), b = () => log.Add("b");
		fsm.Registry(a, () => log.Add("begin a"), () => log.Add("end a"));
		fsm.Registry(b, () => log.Add("begin b"), null);
		fsm.ChangeState(a);
		fsm.ChangeState(b);
		fsm.Update();
		// Going from a to b runs a's end before b's begin; Update runs only the current body.
		Assert.Equal(new[] { "begin a", "end a", "begin b", "b" }, log);
		Assert.True(fsm.IsPrev(a));
		fsm.Lock = true;
		fsm.ChangeState(a);
		Assert.True(fsm.IsCurrent(b));
		fsm.Lock = false;
		Action c = () => {};
		// c was never registered, yet it becomes current, and registering it afterwards throws
		// ArgumentException.
		fsm.ChangeState(c);
		Assert.True(fsm.IsCurrent(c));
		Assert.Throws<ArgumentException>(() => fsm.Registry(c));
		fsm.ResetState();
		Assert.Null(fsm.CurrentState);
	}

	[Fact]
	public void A_route_is_the_shortest_one_and_an_unreachable_target_leaves_the_human_in_place() {
		Play();
		Waypoint[] points = "ABCDEF".Select(n => new GameObject(n.ToString()).AddComponent<Waypoint>()).ToArray();
		List<WaypointNode> nodes = points.Select(p => new WaypointNode(p)).ToList();
		void Link(int a, int b) { nodes[a].m_connect.Add(nodes[b]); nodes[b].m_connect.Add(nodes[a]); }
		// A-B-C has three points and A-D-E-C four, so the shorter wins; F links to nothing, so the
		// route stays just A.
		Link(0, 1); Link(1, 2); Link(0, 3); Link(3, 4); Link(4, 2);
		NPCAI npc = NPCManager.Instance.GetComponentInChildren<NPCAI>();
		npc.Initialize(ENPCType.Man, points[0], nodes);
		List<Waypoint> route = (List<Waypoint>)Field(npc, "m_moveWaypointList");
		Call(npc, "MoveTargetWaypoint", points[2]);
		Assert.Equal("ABC", string.Concat(route.Select(p => p.name)));
		Call(npc, "MoveTargetWaypoint", points[5]);
		Assert.Equal("A", string.Concat(route.Select(p => p.name)));
	}

	[Fact]
	public void Items_land_on_the_ground_plane_and_an_empty_queue_gives_nothing() {
		Play();
		ItemController items = ItemController.Instance;
		items.PopItem(new Vector3(1f, 2f, -10f));
		Assert.Equal(new Vector3(1f, 2f, 0f), Find<Item>().transform.position);
		((List<EItemType>)Field(items, "m_itemSlot")).Clear();
		Assert.Throws<ArgumentOutOfRangeException>(() => items.Hold());
		ItemUIManager.Instance.goItemList.Clear();
		// With no icons, a drag logs a message and a field click adds no item, so only the first
		// item remains.
		Run("drag 100 100", "mouse 100 100", "click Field");
		Assert.Contains("No item icon to drag", Out.ToString());
		Assert.Single(Object.FindObjectsOfType<Item>());
	}

	[Fact]
	public void Result_scores_count_times_base_and_shows_nothing_without_a_full_list() {
		NPCManager.ScoreList.Clear();
		Host.Load("Result");
		Game.Frame();
		Assert.Empty(GUI.Labels);
		// Nothing is drawn until the list holds four entries, one per kind.
		Assert.Contains("now:0listMax:4", Out.ToString());
		foreach (ENPCType type in Enum.GetValues(typeof(ENPCType))) {
			NPCManager.ScoreList.Add(new NPCScore { m_type = type, m_count = (int)type, m_baseScore = 50 });
		}
		Game.Frame();
		// Each label is count times base: 2 x 50 = 100, 0, 50, 3 x 50 = 150, then the total 300.
		Assert.Equal(new[] { "x 2", "100", "x 0", "0", "x 1", "50", "x 3", "150", "300" }, GUI.Labels.Select(l => l.text));
	}

	class Probe : SingletonMonoBehaviour<Probe> {
		public static GameObject FromResource(string path) { return CreateObjectFromResource(path); }
	}

	[Fact]
	public void SingletonMonoBehaviour_keeps_the_first_instance_until_it_is_destroyed() {
		Probe first = new GameObject("first").AddComponent<Probe>();
		GameObject second = new GameObject("second");
		second.AddComponent<Probe>();
		Game.Frame();
		// The second object is destroyed after a frame, and CreateInstance and
		// CreateObjectFromResource return the first instance's objects.
		Assert.False(second);
		Assert.Same(first, Probe.Instance);
		Assert.Same(first, Probe.CreateInstance());
		Assert.Same(first.gameObject, Probe.FromResource("Effect/Meteo"));
		Probe.DestroyInstance();
		Assert.False(Probe.HasInstance);
		Game.Frame();
		Assert.False(first);
		Probe made = Probe.CreateInstance();
		// With no instance, both CreateInstance and CreateObjectFromResource make an object named
		// after the type.
		Assert.Equal("Probe", made.name);
		Object.Destroy(made.gameObject);
		Game.Frame();
		Assert.Null(Probe.Instance);
		GameObject loaded = Probe.FromResource("Effect/Meteo");
		Assert.Equal("Probe", loaded.name);
		Assert.NotNull(loaded.GetComponent<SpriteRenderer>());
	}

	class Lazy : SingletonJava<Lazy> {
		protected Lazy() {}
	}

	[Fact]
	public void Singletons_and_GameUtility_do_what_they_say() {
		Assert.False(Singleton<Lazy>.HasInstance);
		Lazy lazy = Lazy.Instance;
		Assert.Same(lazy, Lazy.Instance);
		Assert.True(Singleton<Lazy>.HasInstance);
		GameObject parent = new GameObject("parent"), child = new GameObject("child");
		parent.transform.position = new Vector3(5f, 5f, 0f);
		child.transform.localPosition = new Vector3(1f, 2f, 0f);
		GameUtility.AttachParentGameObject(child, parent);
		// The child keeps its local offset: (5, 5) + (1, 2) = (6, 7).
		Assert.Equal(new Vector3(6f, 7f, 0f), child.transform.position);
		GameUtility.ClearChildGameObject(parent);
		// Clearing detaches the children at once; they are destroyed after the next frame.
		Assert.Equal(0, parent.transform.childCount);
		Game.Frame();
		Assert.False(child);
	}
}
