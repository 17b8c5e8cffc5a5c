/// <summary>
/// A single platform value, GOOGLE, numbered 0.
/// </summary>
public enum Platform
{
	GOOGLE
}
