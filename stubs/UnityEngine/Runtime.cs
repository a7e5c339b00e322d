// Stand-in for Unity's runtime services: Time, Input, Screen, Application, Debug, PlayerPrefs, scenes.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		/// <summary>
		/// In this stub this is the same clock as time and is not set back when a scene loads,
		/// unlike Unity, where it counts from the last level load.
		/// </summary>
		public static float timeSinceLevelLoad { get { return time; } }
		public static float fixedDeltaTime { get; set; }
		public static float timeScale { get; set; }
		public static int frameCount { get; private set; }

		internal static void Reset()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
			frameCount = 0;
		}

		internal static void BeginFrame(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		RightShift = 303, LeftShift = 304,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; internal set; }
		/// <summary>
		/// Always 0 in this stub, where Unity reports the touches on the screen.
		/// </summary>
		public static int touchCount { get { return 0; } }

		internal static void Reset() { s_Down.Clear(); s_Held.Clear(); s_Up.Clear(); mousePosition = Vector3.zero; }

		// A press holds the key for one frame; it comes up at the end of the next.
		internal static void Press(KeyCode key) { s_Down.Add(key); s_Held.Add(key); }

		internal static void EndFrame()
		{
			s_Up.Clear();
			foreach (KeyCode k in s_Down) { s_Held.Remove(k); s_Up.Add(k); }
			s_Down.Clear();
		}

		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
		public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return s_Down.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButton(int button) { return s_Held.Contains(KeyCode.Mouse0 + button); }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1136 by 640 in this stub, whatever the display, where Unity reports the real
		/// screen or window size.
		/// </summary>
		public static int width { get { return 1136; } }
		public static int height { get { return 640; } }
		public static int sleepTimeout;
	}

	public enum RuntimePlatform { Android, IPhonePlayer, OSXEditor, WindowsEditor, LinuxPlayer }

	public static class Application
	{
		public static string persistentDataPath { get; internal set; }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static string productName { get { return "Game"; } }
		public static string version { get { return "1.0"; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int targetFrameRate;
		public static bool runInBackground;
		/// <summary>URLs the game asked to open, in order.</summary>
		public static readonly List<string> OpenedURLs = new List<string>();
		/// <summary>
		/// This stub only records the URL, where Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { OpenedURLs.Add(url); }
		/// <summary>
		/// Does nothing in this stub, where a Unity player quits.
		/// </summary>
		public static void Quit() { }
	}

	public static class Debug
	{
		public static void Log(object message) { Write("Log", message); }
		public static void LogWarning(object message) { Write("Warning", message); }
		public static void LogError(object message)
		{
			Engine.Errors.Add(message + "");
			Write("Error", message);
		}
		public static void LogException(Exception e)
		{
			Engine.Errors.Add(e.ToString());
			Console.Error.WriteLine(e);
		}

		static void Write(string kind, object message)
		{
			if (Engine.Verbose || kind == "Error") Console.Error.WriteLine(kind + ": " + message);
		}
	}

	/// <summary>Kept in PlayerPrefs.json under the persistent data folder, written on every change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values = new Dictionary<string, object>();

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		internal static void Load()
		{
			s_Values = File.Exists(FilePath)
				? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
				: new Dictionary<string, object>();
		}

		public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(s_Values)); }

		/// <summary>
		/// This stub writes the whole file on every change, where Unity keeps changes in memory
		/// until Save or a normal quit.
		/// </summary>
		static void Set(string key, object value) { s_Values[key] = value; Save(); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key, int defaultValue = 0) { object v; return s_Values.TryGetValue(key, out v) && !(v is string) ? Convert.ToInt32(v) : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return s_Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static bool HasKey(string key) { return s_Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (s_Values.Remove(key)) Save(); }
	}

	namespace SceneManagement
	{
		public enum LoadSceneMode { Single, Additive }

		public struct Scene
		{
			string m_Name;
			internal Scene(string name) { m_Name = name; }
			public string name { get { return m_Name; } }
		}

		/// <summary>Loads at the end of the frame: destroys what is not DontDestroyOnLoad and builds the scene through Engine.SceneLoader.</summary>
		public static class SceneManager
		{
			internal static Scene s_ActiveScene;
			/// <summary>Raised once a scene's objects are built and awake, before their Start.</summary>
			public static event Action<Scene, LoadSceneMode> sceneLoaded;
			internal static void ClearSceneLoaded() { sceneLoaded = null; }
			internal static void RaiseSceneLoaded() { if (sceneLoaded != null) sceneLoaded(s_ActiveScene, LoadSceneMode.Single); }
			public static Scene GetActiveScene() { return s_ActiveScene; }
			public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName, null); }
			public static AsyncOperation LoadSceneAsync(string sceneName)
			{
				AsyncOperation op = new AsyncOperation();
				Engine.RequestScene(sceneName, op);
				return op;
			}
		}
	}
}
