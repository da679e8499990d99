using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the start does, on a clean stand-in world with a fixed seed; a
/// message that threw (logged as an error) fails it.
/// </summary>
public abstract class GameTest : IDisposable {
	protected readonly StringWriter Out = new StringWriter();
	protected readonly Player Game;

	protected GameTest() {
		Host.Reset();
		Random.InitState(3);
		Game = new Player(Out);
	}

	public void Dispose() {
		Assert.DoesNotContain("Error:", Out.ToString());
	}

	protected void Run(params string[] lines) {
		foreach (string line in lines) Game.Execute(line);
	}

	// Title, Start, then the first frames of MainGame.
	protected void Play() {
		Run("click Start", "wait 1.1");
		Assert.Equal("MainGame", Host.Level);
	}

	// Frames until the condition holds; the seconds it took (game time).
	protected float Until(Func<bool> condition, float seconds = 200f) {
		float t = 0f;
		for (; !condition(); t += Time.deltaTime) {
			Assert.True(t < seconds, "timed out");
			Game.Frame();
		}
		return t;
	}

	protected static T Find<T>() where T : Object {
		return Object.FindObjectOfType<T>();
	}

	protected static string Labels() {
		return string.Join("|", GUI.Labels.Select(l => l.text));
	}

	protected static object Field(object target, string name) {
		for (Type t = target.GetType(); ; t = t.BaseType) {
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			if (f != null) return f.GetValue(target);
		}
	}

	protected static object Call(object target, string name, params object[] args) {
		return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
	}

	protected static Vector3 Screen(Vector3 world) {
		return GameObject.Find("Main Camera").camera.WorldToScreenPoint(world);
	}

	protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f) {
		Assert.True(Vector3.Distance(expected, actual) <= tolerance, "expected " + expected + ", was " + actual);
	}
}
