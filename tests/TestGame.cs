using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the engine for a test on a fresh data folder.</summary>
static class TestGame
{
	public static string NewDataDir()
	{
		return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
	}

	/// <summary>The engine on the game's own Assets, with nothing loaded.</summary>
	public static void StartEngine()
	{
		Engine.Start(Path.Combine(Program.Root(), "Assets"), NewDataDir());
	}

	/// <summary>The engine on the tests' own Assets folder.</summary>
	public static void StartEngineOnTestAssets()
	{
		Engine.Start(Path.Combine(Program.Root(), "tests", "Assets"), NewDataDir());
	}
}
