// A plain stand-in for the Unity engine (not the engine): assets are plain JSON files under
// Resources/ beside the program, read once. A ScriptableObject or clip names its "type" and its
// serialized fields; a prefab has a "name", "components" (a "type" and fields each) and "children".
// A field that holds an engine object names an object of the same prefab, or another asset's path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {
	public static class Resources {
		static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

		// Null when there is no such asset.
		public static Object Load(string path) {
			Object asset;
			if (s_assets.TryGetValue(path, out asset)) return asset;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
			if (File.Exists(file)) {
				Host.s_loadingAsset++;
				try {
					asset = Read(JsonDocument.Parse(File.ReadAllText(file)).RootElement);
				} finally {
					Host.s_loadingAsset--;
				}
			}
			s_assets[path] = asset;
			return asset;
		}

		// The host's: sets a level object's serialized fields, private ones too, as the inspector would;
		// an engine object is named by a level object's name or an asset's path.
		public static void SetFields(object target, string json) {
			SetFields(target, JsonDocument.Parse(json).RootElement, GameObject.Find);
		}

		static Object Read(JsonElement e) {
			if (e.TryGetProperty("type", out JsonElement type)) {
				Object asset = (Object)Activator.CreateInstance(FindType(type.GetString()), true);
				SetFields(asset, e, name => null);
				return asset;
			}
			List<KeyValuePair<Component, JsonElement>> components = new List<KeyValuePair<Component, JsonElement>>();
			GameObject root = ReadObject(e, null, components);
			foreach (KeyValuePair<Component, JsonElement> pair in components) SetFields(pair.Key, pair.Value, name => FindIn(root, name));
			return root;
		}

		static GameObject ReadObject(JsonElement e, Transform parent, List<KeyValuePair<Component, JsonElement>> components) {
			GameObject go = new GameObject(e.GetProperty("name").GetString());
			go.transform.SetParent(parent);
			if (e.TryGetProperty("components", out JsonElement list)) {
				foreach (JsonElement c in list.EnumerateArray()) {
					components.Add(new KeyValuePair<Component, JsonElement>(go.AddComponent(FindType(c.GetProperty("type").GetString())), c));
				}
			}
			if (e.TryGetProperty("children", out JsonElement children)) {
				foreach (JsonElement child in children.EnumerateArray()) ReadObject(child, go.transform, components);
			}
			return go;
		}

		static GameObject FindIn(GameObject go, string name) {
			if (go.name == name) return go;
			foreach (Transform child in go.transform.m_children) {
				GameObject found = FindIn(child.gameObject, name);
				if (found != null) return found;
			}
			return null;
		}

		static Type FindType(string name) {
			Type type;
			if (s_types.TryGetValue(name, out type)) return type;
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
				foreach (Type t in assembly.GetTypes()) {
					if ((t.FullName == name || t.Name == name) && typeof(Object).IsAssignableFrom(t)) type = t;
				}
			}
			return s_types[name] = type ?? throw new ArgumentException("Unknown type " + name);
		}

		static void SetFields(object target, JsonElement e, Func<string, GameObject> scope) {
			Dictionary<string, FieldInfo> fields = new Dictionary<string, FieldInfo>();
			foreach (FieldInfo f in Host.SerializedFields(target.GetType())) fields[f.Name] = f;
			foreach (JsonProperty p in e.EnumerateObject()) {
				if (p.Name == "type") continue;
				if (!fields.ContainsKey(p.Name)) throw new ArgumentException("No serialized field " + p.Name + " on " + target.GetType().Name);
				fields[p.Name].SetValue(target, Value(p.Value, fields[p.Name].FieldType, scope));
			}
		}

		static object Value(JsonElement e, Type t, Func<string, GameObject> scope) {
			if (e.ValueKind == JsonValueKind.Null) return null;
			if (t.IsEnum) return Enum.Parse(t, e.GetString());
			if (t == typeof(string)) return e.GetString();
			if (t == typeof(bool)) return e.GetBoolean();
			if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
			if (typeof(Object).IsAssignableFrom(t)) {
				Object found = scope(e.GetString());
				if (found == null) found = Load(e.GetString());
				GameObject go = found as GameObject;
				return go == null || t.IsInstanceOfType(go) ? found : go.GetComponent(t);
			}
			if (Host.IsList(t)) {
				Type et = Host.ElementType(t);
				IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
				foreach (JsonElement item in e.EnumerateArray()) list.Add(Value(item, et, scope));
				if (!t.IsArray) return list;
				Array array = Array.CreateInstance(et, list.Count);
				list.CopyTo(array, 0);
				return array;
			}
			object value = Activator.CreateInstance(t, true);
			SetFields(value, e, scope);
			return value;
		}
	}
}
