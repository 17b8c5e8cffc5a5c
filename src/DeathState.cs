/// <summary>
/// Holds a single value, Killed, the only death state defined.
/// </summary>
public enum DeathState
{
	Killed
}
