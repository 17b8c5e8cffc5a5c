/*
 * Forwards emission rate, play, stop and emit calls to the ParticleSystem on the same object,
 * fetching it on every call, so one must be attached.
 */
using UnityEngine;

/// <summary>
/// Drives the ParticleSystem on its object.
/// </summary>
public class ParticleFix : MonoBehaviour
{
	public void SetEmission(int rate)
	{
		GetComponent<ParticleSystem>().emissionRate = rate;
	}

	public void Play(bool withChildren)
	{
		GetComponent<ParticleSystem>().Play(withChildren);
	}

	public void Stop(bool withChildren)
	{
		GetComponent<ParticleSystem>().Stop(withChildren);
	}

	public void Emit(int count)
	{
		GetComponent<ParticleSystem>().Emit(count);
	}
}
