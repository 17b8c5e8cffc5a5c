/*
 * Plays clips from the sounds array by index, with no sound for indices at or past its length. It
 * returns the assigned floater and sets emission on every child ParticleFix.
 */
using UnityEngine;

public class ToxicPlatform : MonoBehaviour {
	
	public AnimatedFloater animatedFloater;
	public AudioClip[] sounds;
	
	// Use this for initialization
	void Start () {
	
	}
	
	public void PlaySound(int ind)
	{
		if (ind < sounds.Length)
			GetComponent<AudioSource>().PlayOneShot(sounds[ind]);
	}
	
	public void PlayFloaterSound(int ind)
	{
	}
	
	public Floater GetFloater()
	{
		return animatedFloater;
	}
	
	public void SetWasteEmission(int emission)
	{
		foreach (ParticleFix particle in GetComponentsInChildren<ParticleFix>())
		{
			particle.SetEmission(emission);
		}
	}
}
