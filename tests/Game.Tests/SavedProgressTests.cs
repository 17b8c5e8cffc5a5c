/*
 * Checks that progress kept by GameData survives between runs and changes by its rules. The first
 * two tests run scene.dll as separate dotnet processes that share one prefs file, then compare the
 * output of each run. The other tests drive GameData inside this process on the shared World.Scene
 * and read the file at PlayerPrefs.path. That state carries over between tests, so tests that
 * change the current character or XP set them back afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using AppAdvisory.social;
using UnityEngine;
using Xunit;

public class SavedProgressTests
{
	/// <summary>
	/// Runs scene.dll with seconds as its only argument and the prefs file path in PLAYERPREFS,
	/// asserts a zero exit code and returns everything the run printed.
	/// </summary>
	static string Start(string prefs, string seconds = "0.5")
	{
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "scene.dll") + "\" " + seconds) { RedirectStandardOutput = true };
		start.Environment["PLAYERPREFS"] = prefs;
		using (Process p = Process.Start(start))
		{
			// Output is read to the end before waiting, because a child that fills the redirected
			// pipe would otherwise block, and so would this wait.
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			Assert.Equal(0, p.ExitCode);
			return output;
		}
	}

	[Fact]
	public void ASecondStartReadsTheUserAndCountsOneMoreSession()
	{
		// A new GUID name gives each test its own prefs file that does not exist yet, so the first
		// run starts with no saved user and counts session 1.
		string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
		// Group 1 captures the user id and group 2 the session count from the GameData line.
		Match first = Regex.Match(Start(prefs), "GameData: user (\\S+), session (\\d+)");
		Match second = Regex.Match(Start(prefs), "GameData: user (\\S+), session (\\d+)");

		Assert.Equal("1", first.Groups[2].Value);
		Assert.Equal("2", second.Groups[2].Value);
		Assert.Equal(first.Groups[1].Value, second.Groups[1].Value);
		// The file stores the id under userID with an s: prefix, next to i: for integers
		// elsewhere.
		Assert.Contains("userID=s:" + first.Groups[1].Value, File.ReadAllText(prefs));
	}

	// The start presses the gamepad at 2 s, and again at 5 s, past the breakdown's dismiss time.
	[Fact]
	public void TheGamepadBreakdownOpensInTheFirstStartOnAFileOnly()
	{
		string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
		// The first run lasts 5.5 s so it covers both presses; the second only needs to pass
		// t=3.0.
		string first = Start(prefs, "5.5");
		string second = Start(prefs, "3.5");

		Assert.Matches("\\[t=3\\.0\\].* breakdown open", first);
		// The first run leaves this flag in the file, and the flag keeps the second run's
		// breakdown closed.
		Assert.Contains("seenButtonControls=i:1", File.ReadAllText(prefs));
		Assert.Matches("\\[t=3\\.0\\].* breakdown closed", second);
	}

	[Fact]
	public void GoingToTheBackgroundSavesProgress()
	{
		Scene scene = World.Scene;
		// Saving first makes the file hold the current coin count, so the first assertion shows
		// that unpausing writes nothing and pausing does.
		GameData.Save();
		GameData.AddCoins(3);
		HostLoop.Pause(false);
		Assert.DoesNotContain("numCoins=i:" + GameData.GetNumCoins(), File.ReadAllText(PlayerPrefs.path));
		HostLoop.Pause(true);
		Assert.Contains("numCoins=i:" + GameData.GetNumCoins(), File.ReadAllText(PlayerPrefs.path));
	}

	[Fact]
	public void XpLevelsAndWhatTheyNeed()
	{
		Scene scene = World.Scene;
		int level = GameData.GetPlayerXPLevel();
		// The total XP equals 25·(L+1)·(L+2) minus what remains, so this adds minus the total and
		// resets XP to 0. For example, at level 1 with 30 remaining the total is 150−30=120.
		GameData.AddXP(GameData.GetXPRemaining() - 25 * (level + 1) * (level + 2));
		// Each row gives total XP, level, XP needed for that level and XP remaining. For
		// {149,1,100,1}, level 1 starts at 50, needs 100 and ends at 150, so 1 remains.
		int[,] expected = { { 0, 0, 50, 50 }, { 49, 0, 50, 1 }, { 50, 1, 100, 100 }, { 149, 1, 100, 1 }, { 150, 2, 150, 150 } };
		int xp = 0;
		for (int i = 0; i < expected.GetLength(0); i++)
		{
			// Only the step from the previous row is added, since XP accumulates.
			GameData.AddXP(expected[i, 0] - xp);
			xp = expected[i, 0];
			Assert.Equal(expected[i, 1], GameData.GetPlayerXPLevel());
			Assert.Equal(expected[i, 2], GameData.GetXPNeeded());
			Assert.Equal(expected[i, 3], GameData.GetXPRemaining());
		}

		// Level 2 unlocks BLUR (level 1); CYCLONE (level 4) only by a stored count until level 4;
		// SUPER's level is out of reach.
		Assert.True(GameData.IsCharacterUnlocked(CharacterType.BLUR));
		Assert.Equal(GameData.GetCharacterTrophiesCollected(CharacterType.CYCLONE) > 0, GameData.IsCharacterUnlocked(CharacterType.CYCLONE));
		// The total goes from 150 to 500, which is 25·4·5, exactly where level 4 starts.
		GameData.AddXP(350);
		Assert.True(GameData.IsCharacterUnlocked(CharacterType.CYCLONE));
		GameData.UnlockCharacter(CharacterType.SUPER);
		Assert.True(GameData.IsCharacterUnlocked(CharacterType.SUPER));
		// Takes the total from 500 back to 0.
		GameData.AddXP(-500);
	}

	[Fact]
	public void PickupLevelNeedsTheExactCountButCollectingIsDoneFromIt()
	{
		Scene scene = World.Scene;
		while (GameData.GetWeaponTrophiesCollected(UpgradeItemType.PISTOL) < 4) GameData.IncreasePickupLevel(UpgradeItemType.PISTOL);
		Assert.False(GameData.IsDoneCollectingWeaponTrophy(UpgradeItemType.PISTOL));
		GameData.IncreasePickupLevel(UpgradeItemType.PISTOL);
		Assert.Equal(1, GameData.GetPickupLevel(UpgradeItemType.PISTOL));
		Assert.True(GameData.IsDoneCollectingWeaponTrophy(UpgradeItemType.PISTOL));
		// The level wraps from 1 to 0, but the weapon still counts as done.
		GameData.IncreasePickupLevel(UpgradeItemType.PISTOL);
		Assert.Equal(0, GameData.GetPickupLevel(UpgradeItemType.PISTOL));
		Assert.True(GameData.IsDoneCollectingWeaponTrophy(UpgradeItemType.PISTOL));
	}

	[Fact]
	public void OnlyANewBestScoreIsSavedAndPosted()
	{
		Scene scene = World.Scene;
		// A score 100 above the stored top is certain to be a new best.
		int best = GameData.GetTopScore() + 100;
		Assert.True(GameData.SubmitScore(best));
		// A score equal to the best is rejected, so only a strictly higher score counts.
		Assert.False(GameData.SubmitScore(best));
		Assert.False(GameData.SubmitScore(best - 1));
		Assert.Equal(best, LeaderboardManager.reportedScores[LeaderboardManager.reportedScores.Count - 1]);
		// Only one posted score is at or near the best, so the rejected submissions were never
		// posted.
		Assert.Single(LeaderboardManager.reportedScores.FindAll(s => s >= best - 1));
		Assert.Contains("topScore=i:" + best, File.ReadAllText(PlayerPrefs.path));
	}

	[Fact]
	public void TheBerserkerAchievementComesOnceAtTheHundredthBadgerKill()
	{
		Scene scene = World.Scene;
		// Kills count toward this achievement for BADGER, and the finally block sets HAWK back
		// even when an assertion fails.
		GameData.curCharacter = (int)CharacterType.BADGER;
		try
		{
			for (int kill = 1; kill <= 101; kill++)
			{
				// Clearing before each kill means only that kill's report is checked.
				Social.reported.Clear();
				GameData.IncrementKills();
				Assert.Equal(kill == 100, Social.reported.ContainsKey(GPGSIds.achievement_berserker));
			}
		}
		finally
		{
			GameData.curCharacter = (int)CharacterType.HAWK;
		}
	}
}
