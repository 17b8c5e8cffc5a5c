/// <summary>
/// Five achievement kinds, valued 0 to 4 in declared order.
/// </summary>
public enum AchievementType
{
	SIDEKICK,
	HERO,
	BERSERKER,
	SMASH,
	SHIELD
}
