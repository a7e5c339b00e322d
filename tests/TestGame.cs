using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the engine or the whole game for a test, and taps and reads the screen as a player.</summary>
static class TestGame
{
	public static string NewDataDir()
	{
		return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
	}

	/// <summary>The engine on the game's own Assets, with nothing loaded.</summary>
	public static void StartEngine()
	{
		ResetGameStatics();
		Engine.Start(Path.Combine(Program.Root(), "Assets"), NewDataDir());
	}

	/// <summary>The engine on the tests' own Assets folder.</summary>
	public static void StartEngineOnTestAssets()
	{
		ResetGameStatics();
		Engine.Start(Path.Combine(Program.Root(), "tests", "Assets"), NewDataDir());
	}

	/// <summary>The game server stand-in the game was last booted on.</summary>
	public static GameServerStandIn Server;

	/// <summary>Starts the game as the host does, on the data folder (a fresh one by default) and the given game
	/// server stand-in (a fresh one by default; a stopped one is a server that is down), with the game's static
	/// state as a new process has it.</summary>
	public static string Boot(string dataDir = null, GameServerStandIn server = null)
	{
		dataDir = dataDir ?? NewDataDir();
		if (Server != null && Server != server) Server.Stop();
		Server = server ?? new GameServerStandIn();
		ResetGameStatics();
		// The same rolls at each run: a rival is premium on one roll in three after the tutorial.
		UnityEngine.Random.InitState(0);
		Program.Boot(dataDir, Server.Url);
		return dataDir;
	}

	/// <summary>Boots a player past the first (tutorial) races, set up further by setup, onto the main menu.</summary>
	public static User BootPastTutorial(Action<User> setup = null, string dataDir = null)
	{
		Boot(dataDir);
		RegionDataManager.Instance.SetCurRaceTypeIndexForRegion("ftue", 1, 4);
		User user = UserDataManager.Instance.userData;
		if (setup != null) setup(user);
		ScreenManager.Instance.InitializeNewScreen(global::Screens.SCREEN_MAINMENU);
		Engine.Advance(1f);
		return user;
	}

	/// <summary>Taps as the host's tap command does, then lets the game run a second.</summary>
	public static void Tap(string path)
	{
		Assert.True(Engine.Tap(path), "no tappable object at " + path + "\n" + Engine.Show());
		Engine.Advance(1f);
		Program.AwaitWeb();
	}

	public static void Type(string path, string text)
	{
		Assert.True(Engine.Type(path, text), "no label at " + path);
		Engine.Advance(1f);
	}

	/// <summary>The label text at a path, or null when no active object is there.</summary>
	public static string Label(string path)
	{
		GameObject go = Engine.FindPath(path);
		return go == null ? null : go.GetComponent<UILabel>().text;
	}

	/// <summary>Every static field of the game's classes back to its initial value, as a new process has it.</summary>
	static void ResetGameStatics()
	{
		foreach (System.Type t in typeof(ScreenManager).Assembly.GetTypes()) {
			if (t.ContainsGenericParameters) continue;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
			if (t.TypeInitializer == null) continue;
			// Reflection will not run a type initializer twice; a call in IL does.
			DynamicMethod rerun = new DynamicMethod("rerun", null, System.Type.EmptyTypes, t.Module, true);
			ILGenerator il = rerun.GetILGenerator();
			il.Emit(OpCodes.Call, t.TypeInitializer);
			il.Emit(OpCodes.Ret);
			((Action)rerun.CreateDelegate(typeof(Action)))();
		}
	}
}
