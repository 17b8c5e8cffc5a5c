public enum SoundType
{
	Shot
}
