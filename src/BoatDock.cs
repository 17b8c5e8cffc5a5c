/*
 * Lets a dock hand out its floater, play its clips by index through its AudioSource, and set the
 * emission of every ParticleFix below it.
 */
using UnityEngine;


public class BoatDock : MonoBehaviour 
{
	public AnimatedFloater animatedFloater;

	public AudioClip[] sounds;

	void Start ()
	{
	}

	public void PlaySound(int ind)
	{
		// An index at or past the end of the array plays nothing.
		if (ind < sounds.Length)
		{
			GetComponent<AudioSource>().PlayOneShot(sounds[ind]);
		}
	}

	public void PlayFloaterSound(int ind)
	{
	}
	
	public Floater GetFloater()
	{
		return animatedFloater;
	}

	public void StartEmission(int emission)
	{
		foreach (ParticleFix p in GetComponentsInChildren<ParticleFix>())
		{
			p.SetEmission(emission);
		}
	}
	public void StopEmission()
	{
		foreach (ParticleFix p in GetComponentsInChildren<ParticleFix>())
		{
			p.SetEmission(0);
		}
	}
}
