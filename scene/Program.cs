// The start (the host's part, not game code): loads the scene, prints the level it builds, runs
// its frames for a while, acting as the player (taps, gamepad, shop buttons), logs what the game
// does, then quits the application, which saves. Optional argument: seconds to run.
// PLAYERPREFS names the saved-progress file (default PlayerPrefs.txt here).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using InControl;

public static class Program
{
	public static void Main(string[] args)
	{
		// The path is set before the scene is built, so the saved progress is read from, and later
		// written to, the chosen file. The fallback applies when the variable is unset.
		PlayerPrefs.path = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.txt";
		// Parsing uses the invariant culture, so "2.5" means two and a half seconds whatever the
		// machine's locale. Input that is not a number throws here, before anything runs.
		float seconds = args.Length > 0 ? float.Parse(args[0], System.Globalization.CultureInfo.InvariantCulture) : 12;
		// A fixed seed makes the Random draws, such as BarrelEmitter's gaps between barrels, come
		// out the same on every run.
		UnityEngine.Random.InitState(7);
		Scene scene = Scene.Build();
		HostLoop.StepFrame();
		Debug.Log("GameData: user " + GameData.userID + ", session " + GameData.numSessions);
		foreach (string line in Rows()) Debug.Log(line);

		TadpoleMonster.Create(LevelGenerator.Row(1));
		scene.dock.GetComponent<Animation>().Play("dock");
		scene.toxic.GetComponent<Animation>().Play("bubble");
		GameObject tire = (GameObject)UnityEngine.Object.Instantiate(scene.tireGib, new Vector3(-3, 2, 6), Quaternion.identity);

		// Holds the obstacle the shotgun was aimed at, so the loop can report the frame it
		// disappears.
		Obstacle target = null;
		// Keys are game-time seconds. SortedList keeps them ascending, so the loop below always
		// finds the next due action at index 0. Two actions with the same time would make Add
		// throw, so each key must be distinct.
		SortedList<float, Action> plan = new SortedList<float, Action>
		{
			{ 0.5f, () => target = Aim(scene, FindObjectsOfType<Obstacle>().FindAll(o => o.destructible), "shotgun") },
			{ 1.0f, () => { Debug.Log("Host: tap, the shotgun fires ahead"); scene.player.Tap(Vector3.forward); } },
			{ 1.2f, () => { scene.services.ShowTopScores(); scene.services.ShowAchievements(); } },
			{ 1.4f, () => { Debug.Log("Shop: special offer " + scene.specialOfferPrice.text); scene.purchaser.BuyNoAds(); scene.purchaser.BuySpecialOffer(); scene.purchaser.RestorePurchases(); } },
			{ 1.5f, () => Aim(scene, FindObjectsOfType<Enemy>(), "beam hero") },
			{ 2.0f, () => InputManager.ActiveDevice.AnyButton.Press() },
			{ 2.5f, () => InputManager.ActiveDevice.DPad.Press() },
			{ 3.0f, () => { scene.player.hero = scene.projectileHero; Aim(scene, FindObjectsOfType<Enemy>(), "projectile hero"); } },
			{ 4.0f, () => { scene.recording.TakeScreenshot(DeathCamera.Instance); scene.recording.ShareScreenshot(); } },
			{ 4.5f, () => { GameData.newCharacterAvailable = 1; } },
			{ 5.0f, () => InputManager.ActiveDevice.AnyButton.Press() },
			{ 6.0f, () => scene.flashButton.CharButtonPressed() },
			{ 7.0f, () => { Debug.Log("Host: the app goes to the background and comes back"); HostLoop.Pause(true); HostLoop.Pause(false); } },
		};

		// Run length counts simulated time as frame count times the fixed step, not Time.time.
		// With the default 12, the loop ends once frame*Step reaches 12. second starts at 1, so
		// the first status line comes after one second of game time.
		for (int second = 1; HostLoop.frame * HostLoop.Step < seconds; )
		{
			HostLoop.StepFrame();
			// Runs every action whose time has come, earliest first. If one frame spans several
			// keys, all of them fire in that frame.
			while (plan.Count > 0 && plan.Keys[0] <= Time.time)
			{
				plan.Values[0]();
				plan.RemoveAt(0);
			}
			// ReferenceEquals sees that the C# reference is still held, while == uses Unity's
			// overloaded equality, which reports a destroyed object as null. Both being true means
			// the aimed obstacle was destroyed since the last frame. Clearing target afterwards
			// logs this only once.
			if (!ReferenceEquals(target, null) && target == null)
			{
				Debug.Log("Host: the shots took the last of " + target.name + "'s health, and it is gone");
				target = null;
			}
			// At most one status line per frame. If a frame jumps past two whole seconds, the
			// count lags and catches up on later frames.
			if (Time.time >= second)
			{
				second++;
				Debug.Log(Status(scene, tire));
			}
		}

		GameData.SubmitScore(GameData.GetScore() + 10);
		HostLoop.Quit();
		// The values are read back from PlayerPrefs after Quit, so the log shows what the save
		// holds, including the raised score.
		Debug.Log("GameData: saved user " + PlayerPrefs.GetString("userID") + ", sessions " + PlayerPrefs.GetInt("numSessions"));
	}

	/// <summary>
	/// Returns the host's live objects of type T as a List, so the planned actions can filter them
	/// with FindAll.
	/// </summary>
	static List<T> FindObjectsOfType<T>() { return HostLoop.Live<T>(); }

	// Taps toward the nearest target with no obstacle or other enemy between.
	static T Aim<T>(Scene scene, List<T> targets, string who) where T : Component
	{
		// Both ends of the line of sight sit half a unit above the positions, clear of ground
		// level.
		Vector3 from = scene.player.transform.position + Vector3.up * 0.5f;
		T best = null;
		foreach (T t in targets)
		{
			Vector3 to = t.transform.position + Vector3.up * 0.5f;
			RaycastHit hit;
			// The mask is 1<<10 | 1<<9 = 1536, so only obstacles and enemies can block. A hit on
			// the target's own collider does not count as blocked.
			bool blocked = Physics.Linecast(from, to, out hit, 1 << Scene.Obstacles | 1 << Scene.Enemies) && hit.collider.gameObject != t.gameObject;
			// Picks the nearest unblocked target by squared distance, which orders targets like
			// true distance without a square root. The comparison uses the same half-unit-raised
			// point for the current best.
			if (!blocked && (best == null || (to - from).sqrMagnitude < (best.transform.position + Vector3.up * 0.5f - from).sqrMagnitude)) best = t;
		}
		// An empty list, or one where every target is blocked, returns null and sends no tap.
		if (best == null) return null;
		Vector3 direction = best.transform.position - scene.player.transform.position;
		// Height is dropped so the tap direction lies flat. Example: player (5,0,-1) and target
		// (7,0,2) give (2,0,3), normalized to about (0.55,0,0.83).
		direction.y = 0;
		Debug.Log("Host: tap, " + who + " aims at " + best.name + " " + best.transform.position);
		scene.player.Tap(direction.normalized);
		return best;
	}

	// One line a row: its index, section, and a mark a column: . walkable, # blocked, E enemy,
	// $ pickup, C car.
	public static List<string> Rows()
	{
		List<string> lines = new List<string> { "Level rows (. walkable, # blocked, E enemy, $ pickup, C car):" };
		foreach (Slice row in LevelGenerator.rows)
		{
			char[] marks = new char[row.walkability.Length];
			for (int x = 0; x < marks.Length; x++) marks[x] = row.walkability[x] ? '.' : '#';
			// Pickups and cars come from every live object, and Mark keeps only those on this row.
			// Enemies come from the row's own list. Later marks overwrite earlier ones, so in a
			// shared cell C beats E, and E beats $.
			foreach (Pickup p in HostLoop.Live<Pickup>()) Mark(marks, row, p.transform.position, '$');
			foreach (Enemy e in row.enemies) Mark(marks, row, e.transform.position, 'E');
			foreach (Car c in HostLoop.Live<Car>()) Mark(marks, row, c.transform.position, 'C');
			// The index is right-aligned in 3 characters and the slice type name left-aligned in
			// 10, so the mark columns line up.
			lines.Add(string.Format("{0,3} {1,-10} {2}", row.index, row.GetType().Name, new string(marks)));
		}
		return lines;
	}

	static void Mark(char[] marks, Slice row, Vector3 p, char mark)
	{
		// A position maps to column round(x) and row round(z). Math.Round rounds halves to even,
		// so x 2.5 gives column 2 and x 3.5 gives column 4.
		int x = (int)Math.Round(p.x);
		// Objects off this row, or outside the row's columns, leave the marks unchanged.
		if ((int)Math.Round(p.z) == row.index && x >= 0 && x < marks.Length) marks[x] = mark;
	}

	static string Status(Scene scene, GameObject tire)
	{
		StringBuilder s = new StringBuilder("[t=" + Time.time.ToString("0.0") + "]");
		int hearts = 0;
		// Counts the hearts currently active, which is what the HUD shows, to compare with
		// GameData.playerHealth.
		foreach (GameObject h in new[] { scene.hearts.heart1, scene.hearts.heart2, scene.hearts.heart3, scene.hearts.heart4, scene.hearts.heart5 })
			if (h.activeSelf) hearts++;
		s.Append(" health " + GameData.playerHealth + ", hearts shown " + hearts);
		s.Append(", enemies " + HostLoop.Live<Enemy>().Count + ", cars " + HostLoop.Live<Car>().Count);
		List<Car> cars = HostLoop.Live<Car>();
		// Only the second live car, at index 1, gets its name and position printed.
		if (cars.Count > 1) s.Append(" (" + cars[1].name + " at " + cars[1].transform.position + ")");
		s.Append(", barrels " + HostLoop.Live<RollingBarrel>().Count + ", lightning " + HostLoop.Live<LightningEffect>().Count);
		PowerupGUIItem meter = scene.powerups.shotgunItem;
		// The shotgun item's meter fill is printed only while that item is active; otherwise it
		// reads "hidden".
		s.Append(", shotgun meter " + (meter.gameObject.activeSelf ? meter.meterFill.fillAmount.ToString("0.0") : "hidden"));
		// promo == null uses Unity equality, so a destroyed promo button reads "removed".
		s.Append(", ad platform " + scene.ads.adPlatform + ", promo " + (scene.promo == null ? "removed" : "shown"));
		s.Append(", breakdown " + (scene.padBreakdown.gameObject.activeSelf ? "open" : "closed"));
		s.Append(", blinker " + (scene.blinker.GetComponentInChildren<Renderer>().enabled ? "on" : "off"));
		// Build gives the button a grey base (blue 0.5) and a yellow flash colour (blue 0), so
		// blue at 0 marks the flash colour.
		s.Append(", button " + (scene.flashButton.GetComponent<UnityEngine.UI.Image>().color.b == 0 ? "flash" : "plain"));
		s.Append(", swing creaks " + scene.swing.GetComponent<AudioSource>().played.Count);
		s.Append(", dock sounds " + scene.dock.GetComponent<AudioSource>().played.Count + " emission " + scene.dock.GetComponentInChildren<ParticleSystem>().emissionRate);
		s.Append(", toxic sounds " + scene.toxic.GetComponent<AudioSource>().played.Count + " emission " + scene.toxic.GetComponentInChildren<ParticleSystem>().emissionRate);
		return s.ToString();
	}
}
