// The stand-in engine's own driver: starts the engine, runs frames, taps, keys and prints the screen.
// Nothing in src calls it; the host and the tests do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static partial class Engine
	{
		/// <summary>
		/// Keeps every live GameObject, coroutine, pending Invoke, timed Destroy and posted
		/// callback in static lists, and drives them one frame at a time. Start must run first to
		/// clear that state. Each Frame then runs, in order: posted callbacks, pending Starts, as
		/// many FixedUpdate steps as the accumulated time allows, Update, due Invokes, coroutine
		/// resumes, LateUpdate, end-of-frame coroutines, due Destroys and a requested scene load.
		/// Methods such as Awake, Update and OnClick are found by name through reflection, and an
		/// exception they throw is logged instead of passed on.
		/// </summary>
		public const float FrameTime = 1f / 30f;

		/// <summary>Builds a scene by name; the host registers it.</summary>
		public static Action<string> SceneLoader;
		/// <summary>Errors and exceptions logged since the start.</summary>
		public static readonly List<string> Errors = new List<string>();
		public static bool Verbose;
		public static string AssetsPath;

		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<Invocation> s_Invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
		static readonly List<Action> s_Posted = new List<Action>();
		static float s_FixedAccumulator;
		static string s_PendingScene;
		static AsyncOperation s_PendingSceneOp;
		internal static event Action<float> OnFrame;

		class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
			public float repeat;
		}

		/// <summary>Resets the engine: no objects, time zero, the given Assets folder and persistent data folder.</summary>
		public static void Start(string assetsPath, string persistentDataPath)
		{
			foreach (GameObject go in s_Objects.ToArray()) if (!go.m_Destroyed) DestroyNow(go);
			s_Objects.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_DestroyQueue.Clear(); s_Posted.Clear();
			s_PendingScene = null; s_FixedAccumulator = 0f;
			Errors.Clear();
			AssetsPath = assetsPath;
			Directory.CreateDirectory(persistentDataPath);
			Application.persistentDataPath = persistentDataPath;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Load();
			Resources.ClearCache();
			SceneManagement.SceneManager.s_ActiveScene = new SceneManagement.Scene();
			SceneManagement.SceneManager.ClearSceneLoaded();
			OnStart?.Invoke();
			try { Assembly.Load("Game"); } catch (Exception) { }
		}
		internal static event Action OnStart;

		/// <summary>Loads a scene at once, as the first scene of a player build.</summary>
		public static void LoadScene(string name)
		{
			SceneManagement.SceneManager.LoadScene(name);
			DoPendingSceneLoad();
		}

		/// <summary>Runs one frame.</summary>
		public static void Frame()
		{
			// Every frame advances by the same FrameTime of 1/30 s, unlike Unity, where the frame
			// time is measured. For example, Advance(1f) computes 30 - 0.001 ≈ 29.999 and rounds
			// up to exactly 30 frames.
			Time.BeginFrame(FrameTime);
			Action[] posted = s_Posted.ToArray();
			s_Posted.Clear();
			foreach (Action a in posted) Call(a.Target, a.Method, null);
			foreach (MonoBehaviour b in Behaviours()) if (!b.m_Started && Runs(b)) StartBehaviour(b);

			s_FixedAccumulator += Time.deltaTime;
			while (s_FixedAccumulator >= Time.fixedDeltaTime) {
				s_FixedAccumulator -= Time.fixedDeltaTime;
				foreach (MonoBehaviour b in Behaviours()) if (b.m_Started && Runs(b)) CallLifecycle(b, "FixedUpdate");
				Physics.Step();
				ResumeCoroutines(2);
			}

			foreach (MonoBehaviour b in Behaviours()) {
				if (!Runs(b)) continue;
				if (!b.m_Started) StartBehaviour(b);
				CallLifecycle(b, "Update");
			}
			RunInvokes();
			ResumeCoroutines(0);
			if (OnFrame != null) OnFrame(Time.deltaTime);
			foreach (MonoBehaviour b in Behaviours()) if (b.m_Started && Runs(b)) CallLifecycle(b, "LateUpdate");
			ResumeCoroutines(1);

			foreach (var entry in s_DestroyQueue.ToArray()) {
				if (entry.Value > Time.time) continue;
				s_DestroyQueue.Remove(entry);
				if (!entry.Key.m_Destroyed) DestroyNow(entry.Key);
			}
			DoPendingSceneLoad();
			Input.EndFrame();
		}

		/// <summary>Runs frames until the given seconds of game time have passed.</summary>
		public static void Advance(float seconds)
		{
			int frames = Mathf.Max(1, Mathf.CeilToInt(seconds / FrameTime - 0.001f));
			for (int i = 0; i < frames; i++) Frame();
		}

		/// <summary>Presses a key for the next frame and runs it.</summary>
		public static void Key(KeyCode key)
		{
			Input.Press(key);
			Frame();
		}

		/// <summary>A tap: NGUI's press, release and click messages sent to the object at the path.</summary>
		public static bool Tap(string path)
		{
			GameObject go = FindPath(path);
			if (go == null || !IsTappable(go)) return false;
			Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			return true;
		}

		/// <summary>What an NGUI input does to its label: the label at the path takes the text. A slider takes it
		/// as its value (0-1) and raises its onChange, as a drag does.</summary>
		public static bool Type(string path, string text)
		{
			GameObject go = FindPath(path);
			UISlider slider = go == null ? null : go.GetComponent<UISlider>();
			float value;
			if (slider != null && float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value)) {
				slider.value = value;
				return true;
			}
			UILabel label = go == null ? null : go.GetComponentInChildren<UILabel>();
			if (label == null) return false;
			label.text = text;
			go.SendMessage("OnSubmit", SendMessageOptions.DontRequireReceiver);
			return true;
		}

		/// <summary>The screen as text: every active object that shows a label text, takes a tap or is a slider (with its value), by path.</summary>
		public static string Show()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GameObject root in Roots()) ShowTree(root, PathName(root), sb);
			return sb.ToString();
		}

		static void ShowTree(GameObject go, string path, StringBuilder sb)
		{
			if (!go.activeInHierarchy) return;
			UILabel label = go.GetComponent<UILabel>();
			UISlider slider = go.GetComponent<UISlider>();
			bool tappable = IsTappable(go);
			if (tappable || slider != null || (label != null && label.enabled && !string.IsNullOrEmpty(label.text))) {
				sb.Append(tappable ? "[tap] " : slider != null ? "[slider] " : "      ").Append(path);
				if (label != null && !string.IsNullOrEmpty(label.text)) sb.Append("  \"").Append(label.text.Replace("\n", "\\n")).Append('"');
				if (slider != null) sb.Append("  ").Append(slider.value.ToString(System.Globalization.CultureInfo.InvariantCulture));
				sb.AppendLine();
			}
			foreach (Transform c in go.transform.m_Children.ToArray()) ShowTree(c.gameObject, path + "/" + PathName(c.gameObject), sb);
		}

		// As NGUI's raycast: a disabled collider takes no tap.
		static bool IsTappable(GameObject go)
		{
			Collider collider = go.GetComponent<Collider>();
			if (collider != null && !collider.enabled) return false;
			foreach (Component c in go.m_Components)
				if (c is MonoBehaviour && ((MonoBehaviour)c).enabled && FindMethod(c.GetType(), "OnClick") != null) return true;
			return false;
		}

		// Siblings of the same name are told apart as Name#2, Name#3 ...
		static string PathName(GameObject go)
		{
			IEnumerable<GameObject> siblings = go.transform.m_Parent == null ? Roots() : Children(go.transform.m_Parent);
			int n = 0;
			foreach (GameObject s in siblings) {
				if (s.name != go.name || !s.activeInHierarchy) continue;
				n++;
				if (s == go) break;
			}
			return n > 1 ? go.name + "#" + n : go.name;
		}

		static IEnumerable<GameObject> Children(Transform t)
		{
			foreach (Transform c in t.m_Children) yield return c.gameObject;
		}

		/// <summary>The active object at a path as Show prints it.</summary>
		public static GameObject FindPath(string path)
		{
			IEnumerable<GameObject> level = Roots();
			GameObject found = null;
			foreach (string part in path.Trim().Trim('/').Split('/')) {
				found = null;
				foreach (GameObject go in level)
					if (go.activeInHierarchy && PathName(go) == part) { found = go; break; }
				if (found == null) return null;
				level = Children(found.transform);
			}
			return found;
		}

		internal static List<GameObject> LiveObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in s_Objects) if (!go.m_Destroyed) list.Add(go);
			return list;
		}

		internal static List<GameObject> Roots()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in s_Objects) if (!go.m_Destroyed && go.transform.m_Parent == null) list.Add(go);
			return list;
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in s_Objects.ToArray()) {
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components.ToArray())
					if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
			}
			return list;
		}

		static bool Runs(MonoBehaviour b)
		{
			return !b.m_Destroyed && b.m_Awoken && b.m_Enabled && b.m_GameObject.activeInHierarchy;
		}

		static void StartBehaviour(MonoBehaviour b)
		{
			b.m_Started = true;
			MethodInfo m = FindMethod(b.GetType(), "Start");
			if (m == null) return;
			object r = Call(b, m, null);
			if (r is IEnumerator) StartCoroutine(b, (IEnumerator)r, null);
		}

		// ---- object lifecycle ----

		internal static void GoLive(GameObject go)
		{
			go.m_Live = true;
			s_Objects.Add(go);
			foreach (Transform c in go.transform.m_Children.ToArray()) GoLive(c.gameObject);
		}

		internal static void Awaken(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null || c.m_Destroyed) return;
			if (!b.m_Awoken) {
				b.m_Awoken = true;
				if (b is MonoBehaviour) CallLifecycle(b, "Awake");
			}
			if (b.m_Enabled && !b.m_Destroyed && b.m_GameObject.activeInHierarchy) CallLifecycle(b, "OnEnable");
		}

		internal static void ActivationChanged(GameObject go, bool active)
		{
			if (go.m_Destroyed || (active && !go.m_Active)) return;
			foreach (Component c in go.m_Components.ToArray()) {
				if (active) { Awaken(c); continue; }
				Behaviour b = c as Behaviour;
				if (b == null || !b.m_Awoken || c.m_Destroyed) continue;
				if (b.m_Enabled) CallLifecycle(b, "OnDisable");
				if (b is MonoBehaviour) StopCoroutines((MonoBehaviour)b, x => true);
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
				if (child.gameObject.m_Active) ActivationChanged(child.gameObject, active);
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null) {
				if (go.m_Live && go.activeInHierarchy) ActivationChanged(go, false);
				DestroyTree(go);
				if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
				return;
			}
			Component c = obj as Component;
			if (c != null) {
				Behaviour b = c as Behaviour;
				if (b != null && b.m_Awoken && b.m_Enabled && c.m_GameObject.m_Live && c.m_GameObject.activeInHierarchy) CallLifecycle(b, "OnDisable");
				if (b is MonoBehaviour && b.m_Awoken) CallLifecycle(b, "OnDestroy");
				c.m_Destroyed = true;
				c.m_GameObject.m_Components.Remove(c);
				if (c is MonoBehaviour) ForgetBehaviour((MonoBehaviour)c);
				return;
			}
			obj.m_Destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.m_Children.ToArray()) DestroyTree(child.gameObject);
			foreach (Component c in go.m_Components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.m_Awoken) CallLifecycle(mb, "OnDestroy");
				c.m_Destroyed = true;
				if (mb != null) ForgetBehaviour(mb);
			}
			go.m_Destroyed = true;
			s_Objects.Remove(go);
		}

		static void ForgetBehaviour(MonoBehaviour mb)
		{
			StopCoroutines(mb, c => true);
			s_Invokes.RemoveAll(i => i.owner == (object)mb);
		}

		// ---- methods by name ----

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + "::" + name;
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != name || m.GetParameters().Length > 1 || m.IsGenericMethodDefinition) continue;
					if (found == null || m.GetParameters().Length == 0) found = m;
				}
				if (found != null) break;
			}
			s_Methods[key] = found;
			return found;
		}

		internal static void CallLifecycle(Behaviour b, string name)
		{
			MethodInfo m = FindMethod(b.GetType(), name);
			if (m == null) return;
			object r = Call(b, m, null);
			if (r is IEnumerator && b is MonoBehaviour) StartCoroutine((MonoBehaviour)b, (IEnumerator)r, null);
		}

		internal static object Call(object target, MethodInfo m, object value)
		{
			try {
				ParameterInfo[] ps = m.GetParameters();
				return m.Invoke(target, ps.Length == 0 ? null : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
			}
			catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			if (!owner.m_GameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_Owner = owner, m_Root = routine, m_Method = method, m_Frame = Time.frameCount };
			c.m_Stack.Push(routine);
			s_Coroutines.Add(c);
			Resume(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
				if (c.m_Owner == (object)owner && match(c)) { c.m_Done = true; s_Coroutines.Remove(c); }
		}

		// phase 0: after Update; 1: end of frame; 2: after a fixed step
		static void ResumeCoroutines(int phase)
		{
			foreach (Coroutine c in s_Coroutines.ToArray()) {
				if (c.m_Done) { s_Coroutines.Remove(c); continue; }
				if (c.m_Owner.m_Destroyed) { c.m_Done = true; s_Coroutines.Remove(c); continue; }
				if (Ready(c, phase)) Resume(c);
				if (c.m_Done) s_Coroutines.Remove(c);
			}
		}

		static bool Ready(Coroutine c, int phase)
		{
			object w = c.m_Wait;
			if (w is WaitForEndOfFrame) return phase == 1;
			if (w is WaitForFixedUpdate) return phase == 2;
			if (phase != 0) return false;
			if (w == null) return c.m_Frame != Time.frameCount;
			if (w is WaitForSeconds) return Time.time >= c.m_WaitUntil;
			if (w is Coroutine) return ((Coroutine)w).m_Done;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			return c.m_Frame != Time.frameCount;
		}

		static void Resume(Coroutine c)
		{
			c.m_Frame = Time.frameCount;
			while (!c.m_Done) {
				if (c.m_Stack.Count == 0) { c.m_Done = true; return; }
				IEnumerator e = c.m_Stack.Peek();
				bool moved;
				try { moved = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); c.m_Done = true; return; }
				if (c.m_Done) return;
				if (!moved) { c.m_Stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator) { c.m_Stack.Push((IEnumerator)y); continue; }
				c.m_Wait = y;
				if (y is WaitForSeconds) c.m_WaitUntil = Time.time + ((WaitForSeconds)y).m_Seconds;
				return;
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			s_Invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			s_Invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return s_Invokes.Exists(i => i.owner == (object)owner && (method == null || i.method == method));
		}

		static void RunInvokes()
		{
			foreach (Invocation i in s_Invokes.ToArray()) {
				if (i.owner.m_Destroyed) { s_Invokes.Remove(i); continue; }
				if (i.time > Time.time || !i.owner.m_GameObject.activeInHierarchy) continue;
				if (i.repeat > 0f) i.time += i.repeat; else s_Invokes.Remove(i);
				MethodInfo m = FindMethod(i.owner.GetType(), i.method);
				if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
				else Call(i.owner, m, null);
			}
		}

		/// <summary>Runs an outside service's callback at the start of the next frame, as SDKs call back on the main thread.</summary>
		internal static void Post(Action a)
		{
			s_Posted.Add(a);
		}

		// ---- scenes ----

		internal static void RequestScene(string name, AsyncOperation op)
		{
			s_PendingScene = name;
			s_PendingSceneOp = op;
		}

		static void DoPendingSceneLoad()
		{
			if (s_PendingScene == null) return;
			string name = s_PendingScene;
			AsyncOperation op = s_PendingSceneOp;
			s_PendingScene = null;
			s_PendingSceneOp = null;
			foreach (GameObject root in Roots())
				if (!root.m_DontDestroy) DestroyNow(root);
			SceneManagement.SceneManager.s_ActiveScene = new SceneManagement.Scene(name);
			if (SceneLoader != null) SceneLoader(name);
			if (op != null) op.isDone = true;
			SceneManagement.SceneManager.RaiseSceneLoaded();
		}
	}
}
