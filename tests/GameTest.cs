/*
 * Base class for the game tests. Each instance gets its own temporary data folder and a captured
 * console, and it registers the scenes. On disposal it restores the console, deletes the folder
 * and fails the test if Host recorded any errors. Parallel runs are disabled because the console,
 * the current culture and the static Host and PlayerPrefs state are shared by the whole process.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game through the host's scenes on a fresh data folder, with the console captured.
public abstract class GameTest : IDisposable {
	protected readonly string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	protected readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected GameTest() {
		Directory.CreateDirectory(folder);
		Console.SetOut(output);
		Scenes.Register();
	}

	protected void Prefs(params string[] lines) { File.WriteAllLines(Path.Combine(folder, "PlayerPrefs.txt"), lines); }

	protected void Start(string scene = "Title", int seed = 1) {
		Host.Start(folder, scene);
		// Seeding after Host.Start makes later random draws repeat for the same seed.
		UnityEngine.Random.InitState(seed);
	}

	protected void Run(params string[] commands) { foreach (string c in commands) Program.Run(c); }

	// Runs the commands with the device set to that language and region.
	protected void RunIn(string culture, params string[] commands) {
		CultureInfo device = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo(culture);
		// The finally block restores the device culture even when a command throws, so the test
		// culture never reaches later tests.
		try { Run(commands); } finally { CultureInfo.CurrentCulture = device; }
	}

	protected static T Find<T>(string name) where T : class { return GameObject.Find(name).GetComponent<T>(); }
	protected static string Text(string name) { return Find<Text>(name).text; }
	/// <summary>
	/// The -999 default tells a missing key apart from a stored 0.
	/// </summary>
	protected static int Pref(string key) { return PlayerPrefs.GetInt(key, -999); }

	public void Dispose() {
		Console.SetOut(console);
		Directory.Delete(folder, true);
		// The error check runs last, so the console and the folder are cleaned up even when it
		// fails.
		Assert.Empty(Host.errors);
	}
}
