/// <summary>
/// Its ordinal indexes SoundsManager.clips, so Shot plays clips[0].
/// </summary>
public enum SoundType
{
	Shot
}
