// The order gives each character its slot in GameData's arrays; COUNT is their size.
public enum CharacterType
{
	HAWK,
	BLUR,
	CYCLONE,
	SHADOW,
	METALMAN,
	PATRIOT,
	BADGER,
	THOR,
	HULK,
	STARK,
	SUPER,
	SPIDEY,
	WATERBOY,
	GREATGAL,
	ROOT,
	COUNT
}
