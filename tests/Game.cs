using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in and the game keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test from a fresh stand-in engine and data folder, and plays frames.
/// </summary>
static class Game
{
	public static string Fresh()
	{
		string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"))).FullName;
		Engine.Reset(folder);
		CritterEscape.Initialized = false;
		return folder;
	}

	/// <summary>
	/// A fresh start with the game manager, created as LoadingScreen creates it.
	/// </summary>
	public static void Start()
	{
		Fresh();
		new GameObject("CritterEscape", typeof(CritterEscape));
	}

	public static void Frames(int count)
	{
		Engine.Run((float)(count * Engine.Step));
	}

	public static T Find<T>() where T : Component
	{
		return Engine.Live.SelectMany((o) => { return o.GetComponents<T>(); }).LastOrDefault();
	}

	public static GameObject WithId(int id)
	{
		return Engine.Live.First((o) => { return o.GetId() == id; });
	}

	public static string String(int id)
	{
		string line = File.ReadLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Strings.txt")).FirstOrDefault((l) => { return l.StartsWith(id + "\t"); });
		return line == null ? string.Empty : line.Split('\t')[1];
	}

	/// <summary>
	/// Loads the level and plays through the HUD's fade and the level's preview, if any, until
	/// the HUD is ready.
	/// </summary>
	public static HUD Ready(int level)
	{
		CritterEscape.LoadLevel(level);
		Engine.Run(2.1f);
		PreviewMenu preview = Find<PreviewMenu>();
		if (preview != null) preview.OnTapped();
		Frames(1);
		return HUD.instance;
	}
}
