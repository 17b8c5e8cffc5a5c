// The order gives each item its slot in GameData.itemLevel; COUNT must stay within its size.
public enum UpgradeItemType
{
	PISTOL,
	M16,
	SHOTGUN,
	LASER,
	ROCKET,
	LIGHTNING,
	MAGNET,
	COUNT
}
