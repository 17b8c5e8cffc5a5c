using UnityEngine;

/// <summary>
/// Plays the game's shared sounds: clips holds one clip per SoundType.
/// </summary>
public class SoundsManager : MonoBehaviour
{
	public AudioClip[] clips;

	private static SoundsManager instance;

	void Awake()
	{
		instance = this;
	}

	public static void PlaySound(SoundType type, float volume)
	{
		if (instance != null)
			instance.GetComponent<AudioSource>().PlayOneShot(instance.clips[(int)type], volume);
	}
}
