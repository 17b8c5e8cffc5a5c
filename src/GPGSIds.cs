// The game service's achievement ids.
public static class GPGSIds
{
	/// <summary>
	/// Each constant's value is its own name, so the game service must define achievements under
	/// exactly these ids.
	/// </summary>
	public const string achievement_sidekick = "achievement_sidekick";
	public const string achievement_hero = "achievement_hero";
	public const string achievement_berserker = "achievement_berserker";
	public const string achievement_smash = "achievement_smash";
	public const string achievement_shield = "achievement_shield";
}
