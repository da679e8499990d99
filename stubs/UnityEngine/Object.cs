// A plain stand-in for the Unity engine (not the engine): objects, game objects, components and the
// hierarchy, as the game's scripts use them.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		internal bool m_destroyed;
		string m_name;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		// A destroyed object equals null and is false, as in the engine.
		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		/// <summary>
		/// This compares references only, so a destroyed object is not Equals(null) here. Unity's
		/// Equals treats a destroyed object as null, as == does.
		/// </summary>
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static Object Instantiate(Object original) { return Host.Clone(original, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Host.Clone(original, position); }
		public static void Destroy(Object obj) { Host.Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Host.Destroy(obj, t); }
		public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target) {
			Transform t = target is GameObject ? ((GameObject)target).transform : ((Component)target).transform;
			while (t.parent != null) t = t.parent;
			t.gameObject.m_keep = true;
		}
		public static Object FindObjectOfType(Type type) {
			foreach (GameObject go in Host.Objects) {
				if (!go.activeInHierarchy) continue;
				Component c = go.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object { return FindObjectOfType(typeof(T)) as T; }
		public static T[] FindObjectsOfType<T>() where T : Object {
			List<T> list = new List<T>();
			foreach (GameObject go in Host.Objects) {
				if (go.activeInHierarchy) list.AddRange(go.Components<T>());
			}
			return list.ToArray();
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_active = true, m_keep, m_asset;

		public GameObject() : this("New Game Object") {}
		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			transform.m_gameObject = this;
			m_components.Add(transform);
			Host.Register(this);
		}

		public Transform transform { get; private set; }
		/// <summary>
		/// Any string is accepted as a tag here. Unity throws when a tag is set that is not
		/// defined.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool activeInHierarchy { get { return m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public void SetActive(bool value) { m_active = value; }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		internal Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			m_components.Add(c);
			Host.Added(c);
			return c;
		}
		internal List<T> Components<T>() {
			List<T> list = new List<T>();
			foreach (Component c in m_components) {
				if (c is T && !c.m_destroyed) list.Add((T)(object)c);
			}
			return list;
		}
		internal Component GetComponent(Type type) {
			return m_components.Find(c => type.IsInstanceOfType(c) && !c.m_destroyed);
		}
		public T GetComponent<T>() {
			List<T> list = Components<T>();
			return list.Count > 0 ? list[0] : default(T);
		}
		public T GetComponentInChildren<T>() {
			T[] list = GetComponentsInChildren<T>();
			return list.Length > 0 ? list[0] : default(T);
		}
		// The object and its active children, depth first.
		public T[] GetComponentsInChildren<T>() {
			List<T> list = new List<T>();
			if (activeInHierarchy) Collect(list);
			return list.ToArray();
		}
		void Collect<T>(List<T> list) {
			list.AddRange(Components<T>());
			foreach (Transform child in transform.m_children) {
				if (child.gameObject.m_active) child.gameObject.Collect(list);
			}
		}
		public static GameObject Find(string name) {
			foreach (GameObject go in Host.Objects) {
				if (go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}
	}

	public class Component : Object {
		internal GameObject m_gameObject;
		internal bool m_awoken, m_started;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public string tag { get { return m_gameObject.tag; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component {
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	public class MonoBehaviour : Behaviour {}

	public class ScriptableObject : Object {}

	// A child's world position is its parent's plus its local position.
	public class Transform : Component {
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		/// <summary>
		/// Parent rotation and scale are ignored here. Unity applies both between local and world
		/// positions.
		/// </summary>
		public Vector3 position {
			get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
			set { localPosition = m_parent == null ? value : value - m_parent.position; }
		}
		public Transform parent { get { return m_parent; } set { SetParent(value); } }
		public int childCount { get { return m_children.Count; } }

		public Transform GetChild(int index) { return m_children[index]; }
		// The world position stays.
		public void SetParent(Transform p) {
			Vector3 world = position;
			if (m_parent != null) m_parent.m_children.Remove(this);
			m_parent = p;
			if (p != null) p.m_children.Add(this);
			position = world;
		}
	}
}
