public enum DeathState
{
	Killed
}
