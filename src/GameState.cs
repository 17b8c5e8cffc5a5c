/// <summary>
/// PAUSED makes enemies, enemy shots and flame emitters skip their Update.
/// </summary>
public enum GameState
{
	PAUSED,
	Running
}
