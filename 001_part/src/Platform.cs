public enum Platform
{
	GOOGLE
}
