// The start: does Unity's part. It starts the stand-in engine with a data folder, loads the boot
// scene from host/Scenes, and reads commands: show, tap PATH, type PATH TEXT, key CODE, wait SECONDS, quit.
// The game server is the stand-in, started here, unless --server URL names another.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public const string BootScene = "Boot";
	const float Settle = 1f;

	/// <summary>The folder that holds Assets/ and host/Scenes/.</summary>
	public static string Root()
	{
		foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory }) {
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "host", "Scenes"))) return d.FullName;
		}
		throw new DirectoryNotFoundException("No host/Scenes folder above " + Directory.GetCurrentDirectory());
	}

	/// <summary>Starts the engine on the data folder and loads the boot scene, as a player build starts, with the
	/// game server at serverUrl.</summary>
	public static void Boot(string dataDir, string serverUrl)
	{
		TTWebServices.GameServer.Url = serverUrl;
		string root = Root();
		Engine.SceneLoader = name => Engine.BuildScene(File.ReadAllText(Path.Combine(root, "host", "Scenes", name + ".json")));
		Engine.Start(Path.Combine(root, "Assets"), Path.GetFullPath(dataDir));
		Engine.LoadScene(BootScene);
		Engine.Advance(Settle);
		AwaitWeb();
	}

	/// <summary>Waits for every web call sent to be answered, running one frame each time answers are in to
	/// deliver them (at most ten seconds), so game time moves the same however fast the server is.</summary>
	public static void AwaitWeb()
	{
		System.Diagnostics.Stopwatch waited = System.Diagnostics.Stopwatch.StartNew();
		while ((BestHTTP.HTTPRequest.Outstanding > 0 || UnityEngine.WWW.Outstanding > 0) && waited.Elapsed.TotalSeconds < 10) {
			if (BestHTTP.HTTPRequest.InFlight > 0 || UnityEngine.WWW.InFlight > 0) System.Threading.Thread.Sleep(1);
			else Engine.Frame();
		}
	}

	public static int Main(string[] args)
	{
		string data = "save", server = null;
		for (int i = 0; i < args.Length - 1; i++) {
			if (args[i] == "--data") data = args[i + 1];
			if (args[i] == "--server") server = args[i + 1];
		}
		Boot(data, server ?? new GameServerStandIn().Url);
		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] words = line.Trim().Split(new[] { ' ' }, 2);
			string arg = words.Length > 1 ? words[1].Trim() : "";
			switch (words[0]) {
				case "": continue;
				case "quit": return 0;
				case "show": Console.Write(Engine.Show()); continue;
				case "tap":
					if (!Engine.Tap(arg)) Console.WriteLine("no active object at " + arg);
					break;
				case "type":
					// The path may hold spaces: it is the longest start of the line that names an object.
					int split = arg.Length;
					while (split > 0 && Engine.FindPath(arg.Substring(0, split)) == null) split = arg.LastIndexOf(' ', split - 1);
					if (split <= 0 || !Engine.Type(arg.Substring(0, split), arg.Substring(Math.Min(arg.Length, split + 1)))) Console.WriteLine("no label at " + arg);
					break;
				case "key":
					KeyCode key;
					if (Enum.TryParse(arg, true, out key)) Engine.Key(key); else Console.WriteLine("no key " + arg);
					break;
				case "wait":
					float seconds;
					if (float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds)) Engine.Advance(seconds);
					else Console.WriteLine("wait takes seconds");
					continue;
				default:
					Console.WriteLine("commands: show, tap PATH, type PATH TEXT, key CODE, wait SECONDS, quit");
					continue;
			}
			Engine.Advance(Settle);
			AwaitWeb();
		}
		return 0;
	}
}
