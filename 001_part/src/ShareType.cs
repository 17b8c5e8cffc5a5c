public enum ShareType
{
	GENERAL
}
