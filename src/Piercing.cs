// Whether a shot goes on past what it hits: NONE stops at the first enemy or obstacle.
public enum Piercing
{
	NONE,
	PIERCE
}
