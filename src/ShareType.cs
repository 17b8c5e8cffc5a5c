/// <summary>
/// A single share kind, GENERAL, numbered 0.
/// </summary>
public enum ShareType
{
	GENERAL
}
