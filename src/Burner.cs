/*
 * Ignite starts every assigned particle effect, enables every assigned light and marks the object
 * as burning; this class never clears the flag.
 */
using UnityEngine;


public class Burner : MonoBehaviour 
{
	public ParticleFix[] particles;
	public Light[] lights;
	
	private bool isBurning;
	
	public void Ignite()
	{
		foreach (ParticleFix particle in particles)
		{
			particle.Play(true);
		}
		foreach (Light light in lights)
		{
			light.enabled = true;
		}
		
		isBurning = true;
	}
	
	public bool IsBurning()
	{
		return isBurning;
	}
}
