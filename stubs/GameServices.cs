// Stand-ins for the game-service plug-ins: GooglePlayGames (only its namespace is used) and the
// leaderboard, which keeps what it is told and which screens were opened.
using System.Collections.Generic;

namespace GooglePlayGames
{
	public static class PlayGamesPlatform { }
}

namespace AppAdvisory.social
{
	public static class LeaderboardManager
	{
		public static bool initialized;
		public static readonly List<string> screensShown = new List<string>();
		public static readonly List<int> reportedScores = new List<int>();

		public static void Init() { initialized = true; }
		public static void ShowLeaderboardUI() { Show("leaderboard"); }
		public static void ShowAchievementsUI() { Show("achievements"); }
		public static void ReportScore(int score)
		{
			reportedScores.Add(score);
			UnityEngine.Debug.Log("Leaderboard: score " + score + " reported");
		}

		static void Show(string screen)
		{
			screensShown.Add(screen);
			UnityEngine.Debug.Log("Leaderboard: " + screen + " screen shown");
		}
	}
}
