// A plain stand-in for the Unity engine (not the engine): the built-in components and attributes
// that the game's scripts use.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	// Orthographic: the screen's height spans twice orthographicSize world units around the camera.
	public class Camera : Behaviour {
		public float orthographicSize = 5f;

		float PixelsPerUnit { get { return Screen.height / (2f * orthographicSize); } }

		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width / 2f, (p.y - c.y) * PixelsPerUnit + Screen.height / 2f, p.z - c.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) / PixelsPerUnit, c.y + (p.y - Screen.height / 2f) / PixelsPerUnit, c.z + p.z);
		}
	}

	public class Renderer : Component {
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	public class SpriteRenderer : Renderer {
		public Color color = Color.white;
		public int sortingOrder;
	}

	// Keeps its parameters; the host reads them.
	public class Animator : Behaviour {
		readonly HashSet<string> m_triggers = new HashSet<string>();
		readonly HashSet<string> m_bools = new HashSet<string>();

		public void SetTrigger(string name) { m_triggers.Add(name); }
		public void ResetTrigger(string name) { m_triggers.Remove(name); }
		// The host's.
		public bool GetTrigger(string name) { return m_triggers.Contains(name); }
		public void SetBool(string name, bool value) { if (value) m_bools.Add(name); else m_bools.Remove(name); }
		public bool GetBool(string name) { return m_bools.Contains(name); }
	}

	public class AudioClip : Object {
		public float length;
	}

	// Plays for its clip's length, or until stopped when it loops.
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public float pitch = 1f;
		public bool playOnAwake = true;
		int m_playFrame = -1;

		void Awake() { if (playOnAwake && clip != null) Play(); }
		public void Play() { m_playFrame = clip != null ? Host.FrameCount : -1; }
		public bool isPlaying { get { return m_playFrame >= 0 && clip != null && (loop || (Host.FrameCount - m_playFrame) * Host.FrameTime < clip.length); } }
	}

	public class Collider2D : Behaviour {}

	public class CircleCollider2D : Collider2D {
		public float radius = 0.5f;
	}

	public class BoxCollider2D : Collider2D {
		// The host's: width (x) and height (y).
		public Vector3 size = new Vector3(1f, 1f, 0f);
	}

	public class Rigidbody2D : Component {
		public float mass = 1f;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute {}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute {}

	public sealed class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) {}
	}

	// The editor's menu entry for a method.
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ContextMenu : Attribute {
		public readonly string menuItem;
		public ContextMenu(string itemName) { menuItem = itemName; }
	}
}
