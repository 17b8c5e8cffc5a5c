using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The scene every test shares, loaded once as the start loads it, with progress saved to a new
// file. Tests that need the player alone move it to an empty stretch past z = 900, far from the
// level, and Clear that stretch when done.
static class World
{
	static Scene scene;
	static HashSet<GameObject> loaded;

	public static Scene Scene
	{
		get
		{
			if (scene == null)
			{
				PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
				UnityEngine.Random.InitState(7);
				scene = Scene.Build();
				loaded = new HashSet<GameObject>(HostLoop.Live<Component>().Select(c => c.gameObject));
				HostLoop.StepFrame();
			}
			return scene;
		}
	}

	public static void Run(float seconds) { HostLoop.Run(seconds); }

	// Frames until done, giving real fetches (WWW) up to five seconds of this machine's time.
	public static void Until(Func<bool> done)
	{
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		while (!done() && clock.Elapsed.TotalSeconds < 5)
		{
			HostLoop.StepFrame();
			System.Threading.Thread.Sleep(1);
		}
	}

	// A bare prison row (no enemies, all walkable) at z = index, the player standing at (5, 0, 997).
	public static Slice AloneWith(int index = 1000)
	{
		Scene.player.transform.position = new Vector3(5, 0, 997);
		Slice row = Scene.factory.CreateSlice(5).GetComponent<Slice>();
		row.index = index;
		row.transform.position += Vector3.forward * index;
		return row;
	}

	// Live components in the empty stretch; line effects by where their line runs.
	public static List<T> Near<T>() where T : Component
	{
		return HostLoop.Live<T>().FindAll(c => c.transform.position.z > 900 || c.GetComponentsInChildren<LineRenderer>().Any(l => l.positions.Any(p => p.z > 900)));
	}

	public static void Discard(Slice row)
	{
		foreach (Enemy e in row.enemies) UnityEngine.Object.Destroy(e.gameObject);
		UnityEngine.Object.Destroy(row.gameObject);
	}

	public static void Clear()
	{
		foreach (Component c in HostLoop.Live<Component>())
			if (c.transform.position.z > 900 && !loaded.Contains(c.gameObject) && c.transform.parent == null) UnityEngine.Object.Destroy(c.gameObject);
		HostLoop.StepFrame();
	}

	// Kills recorded for the current character (HAWK), as saved.
	public static int Kills()
	{
		GameData.Save();
		return PlayerPrefs.GetInt("hawkKills");
	}

	public static string Log(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try { action(); }
		finally { Console.SetOut(console); }
		return log.ToString();
	}
}
