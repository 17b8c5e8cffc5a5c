/*
 * Plays the creak clips in rotation on collisions, starting at a random clip and ignoring any hit
 * that arrives while the AudioSource is still playing.
 */
using UnityEngine;

public class SwingCreaker : MonoBehaviour
{
	public AudioClip[] creakSounds;

	private int creakSoundIndex;

	void Awake()
	{
		creakSoundIndex = Random.Range(0, creakSounds.Length);
	}

	void OnCollisionEnter(Collision c)
	{
		if(GetComponent<AudioSource>() != null && !GetComponent<AudioSource>().isPlaying && creakSounds.Length > 0)
		{
			GetComponent<AudioSource>().PlayOneShot(creakSounds[creakSoundIndex]);
			creakSoundIndex = (creakSoundIndex + 1) % creakSounds.Length;
		}
	}
}
