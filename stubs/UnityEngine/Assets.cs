// Stand-in for Unity's asset side: Resources.Load from Assets/Resources (JSON prefabs and assets, text
// assets, blank art placeholders) and Instantiate's deep clone with references remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		internal static void ClearCache() { s_Cache.Clear(); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			// The type is part of the key, so loading one path as Object and as GameObject builds
			// two separate prefabs here. Unity returns the same asset for both.
			string key = type.FullName + ":" + path;
			Object found;
			if (s_Cache.TryGetValue(key, out found) && found != null) return found;
			found = LoadUncached(path, type);
			if (found != null) s_Cache[key] = found;
			return found;
		}


		static Object LoadUncached(string path, Type type)
		{
			string file = Path.Combine(Engine.AssetsPath ?? "", "Resources", path);
			if (type == typeof(TextAsset) || type == typeof(Object)) {
				foreach (string ext in new[] { ".txt", ".json", ".bytes" }) {
					if (!File.Exists(file + ext)) continue;
					// Loaded as Object, a .json file is built as a prefab or asset rather than
					// returned as text. Unity gives a TextAsset for it.
					if (type == typeof(Object) && ext == ".json") break;
					return new TextAsset(File.ReadAllBytes(file + ext)) { name = Path.GetFileName(path) };
				}
				if (type == typeof(TextAsset)) return null;
			}
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type)) {
				if (!File.Exists(file + ".json")) return null;
				JObject spec = JObject.Parse(File.ReadAllText(file + ".json"));
				if (spec["components"] == null && spec["type"] != null) return Engine.BuildAsset(spec, Path.GetFileName(path));
				GameObject prefab = Engine.BuildPrefab(spec);
				if (typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
				return prefab;
			}
			if (type.IsAbstract) return null;
			// Any other type yields a new blank object for every path, even one with no file,
			// where Unity returns null for a missing asset.
			Object art = (Object)Activator.CreateInstance(type, true);
			art.name = Path.GetFileName(path);
			return art;
		}
	}

	public static partial class Engine
	{
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		internal static Type FindType(string name)
		{
			Type t;
			if (s_Types.TryGetValue(name, out t)) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null) break;
			}
			if (t == null) throw new Exception("No type " + name);
			s_Types[name] = t;
			return t;
		}

		// ---- building from JSON ----

		class Build
		{
			public List<GameObject> roots = new List<GameObject>();
			public List<KeyValuePair<object, JObject>> members = new List<KeyValuePair<object, JObject>>();
			public bool scene;

			public GameObject Resolve(string path)
			{
				if (!scene) return path == "." ? roots[0] : roots[0].transform.Find(path)?.gameObject;
				string[] parts = path.Split(new[] { '/' }, 2);
				foreach (GameObject r in roots)
					if (r.name == parts[0]) return parts.Length == 1 ? r : r.transform.Find(parts[1])?.gameObject;
				return null;
			}
		}

		internal static GameObject BuildPrefab(JObject spec)
		{
			Build b = new Build();
			b.roots.Add(BuildObject(spec, b));
			SetMembers(b);
			return b.roots[0];
		}

		internal static Object BuildAsset(JObject spec, string name)
		{
			ScriptableObject so = ScriptableObject.CreateInstance(FindType((string)spec["type"]));
			so.name = name;
			Build b = new Build();
			b.members.Add(new KeyValuePair<object, JObject>(so, spec));
			SetMembers(b);
			return so;
		}

		/// <summary>Builds the root objects of a scene file into the running scene: all fields are set before any Awake.</summary>
		public static List<GameObject> BuildScene(string json)
		{
			Build b = new Build { scene = true };
			foreach (JObject spec in JArray.Parse(json)) b.roots.Add(BuildObject(spec, b));
			SetMembers(b);
			foreach (GameObject root in b.roots) GoLive(root);
			foreach (GameObject root in b.roots) if (root.m_Active) ActivationChanged(root, true);
			return b.roots;
		}

		static GameObject BuildObject(JObject spec, Build b)
		{
			GameObject go = new GameObject((string)spec["name"] ?? "GameObject", false);
			if (spec["active"] != null) go.m_Active = (bool)spec["active"];
			if (spec["tag"] != null) go.tag = (string)spec["tag"];
			if (spec["layer"] != null) go.layer = (int)spec["layer"];
			if (spec["position"] != null) go.transform.m_LocalPosition = (Vector3)Convert(spec["position"], typeof(Vector3), b);
			if (spec["scale"] != null) go.transform.m_LocalScale = (Vector3)Convert(spec["scale"], typeof(Vector3), b);
			if (spec["components"] != null)
				foreach (JObject cs in spec["components"]) {
					Type t = FindType((string)cs["type"]);
					Component c = go.GetComponent(t);
					if (c == null || t != typeof(Transform)) c = go.AddComponent(t);
					b.members.Add(new KeyValuePair<object, JObject>(c, cs));
				}
			if (spec["children"] != null)
				foreach (JObject child in spec["children"]) {
					GameObject cgo = BuildObject(child, b);
					cgo.transform.m_Parent = go.transform;
					go.transform.m_Children.Add(cgo.transform);
				}
			return go;
		}

		static void SetMembers(Build b)
		{
			foreach (var pair in b.members) SetMembers(pair.Key, pair.Value, b);
		}

		static void SetMembers(object target, JObject spec, Build b)
		{
			foreach (var prop in spec.Properties()) {
				if (prop.Name == "type") continue;
				MemberInfo m = FindMember(target.GetType(), prop.Name);
				if (m == null) throw new Exception(target.GetType().Name + " has no member " + prop.Name);
				FieldInfo f = m as FieldInfo;
				if (f != null) f.SetValue(target, Convert(prop.Value, f.FieldType, b));
				else ((PropertyInfo)m).SetValue(target, Convert(prop.Value, ((PropertyInfo)m).PropertyType, b));
			}
		}

		static MemberInfo FindMember(Type type, string name)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null; t = t.BaseType) {
				FieldInfo f = t.GetField(name, flags);
				if (f != null) return f;
				PropertyInfo p = t.GetProperty(name, flags);
				if (p != null && p.CanWrite) return p;
			}
			return null;
		}

		static object Convert(JToken tok, Type t, Build b)
		{
			if (tok == null || tok.Type == JTokenType.Null) return null;
			if (typeof(Object).IsAssignableFrom(t)) {
				string s = (string)tok;
				if (s.StartsWith("@")) {
					Object asset = Resources.Load(s.Substring(1), t);
					if (asset == null) throw new Exception("No asset " + s);
					return asset;
				}
				GameObject go = b.Resolve(s);
				if (go == null) throw new Exception("No object at " + s);
				return t == typeof(GameObject) ? go : (object)go.GetComponent(t);
			}
			if (t.IsArray) {
				JArray arr = (JArray)tok;
				Array a = Array.CreateInstance(t.GetElementType(), arr.Count);
				for (int i = 0; i < arr.Count; i++) a.SetValue(Convert(arr[i], t.GetElementType(), b), i);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList list = (IList)Activator.CreateInstance(t);
				foreach (JToken e in (JArray)tok) list.Add(Convert(e, t.GetGenericArguments()[0], b));
				return list;
			}
			if (t.IsEnum) return tok.Type == JTokenType.String ? Enum.Parse(t, (string)tok) : Enum.ToObject(t, (int)tok);
			if (tok is JArray) {
				float[] v = tok.ToObject<float[]>();
				float At(int i, float d) { return i < v.Length ? v[i] : d; }
				if (t == typeof(Vector2)) return new Vector2(At(0, 0), At(1, 0));
				if (t == typeof(Vector3)) return new Vector3(At(0, 0), At(1, 0), At(2, 0));
				if (t == typeof(Vector4)) return new Vector4(At(0, 0), At(1, 0), At(2, 0), At(3, 0));
				if (t == typeof(Quaternion)) return Quaternion.Euler(At(0, 0), At(1, 0), At(2, 0));
				if (t == typeof(Color)) return new Color(At(0, 0), At(1, 0), At(2, 0), At(3, 1));
				if (t == typeof(Color32)) return new Color32((byte)At(0, 0), (byte)At(1, 0), (byte)At(2, 0), (byte)At(3, 255));
				if (t == typeof(Rect)) return new Rect(At(0, 0), At(1, 0), At(2, 0), At(3, 0));
			}
			if (tok is JObject && !t.IsPrimitive) {
				object o = Activator.CreateInstance(t, true);
				SetMembers(o, (JObject)tok, b);
				return o;
			}
			return tok.ToObject(t);
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null) {
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<object, object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>();
			List<Component> sources = new List<Component>();
			GameObject go = CloneTree(srcGo, map, sources);
			go.name = srcGo.name + "(Clone)";
			foreach (Component c in sources) CopyFields(c, (Component)map[c], map);
			if (parent != null) {
				go.transform.m_Parent = parent;
				parent.m_Children.Add(go.transform);
			}
			if (position.HasValue) go.transform.position = position.Value;
			if (rotation.HasValue) go.transform.rotation = rotation.Value;
			if (parent == null || parent.gameObject.m_Live) {
				GoLive(go);
				if (go.activeInHierarchy) ActivationChanged(go, true);
			}
			return original is GameObject ? go : (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<Component> sources)
		{
			GameObject go = new GameObject(src.name, false);
			go.m_Active = src.m_Active;
			go.tag = src.tag;
			go.layer = src.layer;
			go.transform.m_LocalPosition = src.transform.m_LocalPosition;
			go.transform.m_LocalRotation = src.transform.m_LocalRotation;
			go.transform.m_LocalScale = src.transform.m_LocalScale;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.m_Components) {
				if (c is Transform || c.m_Destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_GameObject = go;
				go.m_Components.Add(copy);
				map[c] = copy;
				sources.Add(c);
			}
			foreach (Transform child in src.transform.m_Children) {
				GameObject cgo = CloneTree(child.gameObject, map, sources);
				cgo.transform.m_Parent = go.transform;
				go.transform.m_Children.Add(cgo.transform);
			}
			return go;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsNotSerialized || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
					if (!Serializable(f.FieldType)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.Namespace != null && t.Namespace.StartsWith("System")) return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			// A null field of a serializable class stays null in the clone, whereas Unity's
			// serializer fills such a field with a new instance.
			if (v == null) return null;
			Type t = v.GetType();
			if (v is Object) {
				object mapped;
				return map.TryGetValue(v, out mapped) ? mapped : v;
			}
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
			if (t.IsArray) {
				Array src = (Array)v;
				Array a = Array.CreateInstance(t.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++) a.SetValue(CopyValue(src.GetValue(i), map), i);
				return a;
			}
			if (v is IList) {
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) list.Add(CopyValue(e, map));
				return list;
			}
			object o = Activator.CreateInstance(t, true);
			CopyFields(v, o, map);
			return o;
		}
	}
}
