/*
 * Runs concurrentArcs independent coroutine chains. In each chain a random whole tile within range
 * of the emitter is picked, the chain waits, then it glows the tile, plays the sparks one after
 * another, and strikes the tile with a lightning arc and a ground shock. Each pass ends by
 * starting its own successor. Create sets the parameters before Unity calls Start.
 */
using UnityEngine;
using System.Collections;

public class TeslaCoil : MonoBehaviour
{
	public Transform emitter;
	public Color startColor, endColor;
	public ParticleSystem[] sparks;

	private float range;
	private float minPeriod;
	private float maxPeriod;
	private int concurrentArcs;

	private bool keepArcing = true;

	private const float glowTime = 1;
	private const float sparkEffectTime = 0.1f;
	private const float shockTime = 0.4f;
	private const float arcTime = 0.2f;
	
	public static TeslaCoil Create(float range, float minPeriod, float maxPeriod, int concurrentArcs)
	{
		GameObject teslaCoilObj = PrefabFactory.Instance.CreateTeslaCoil();
        TeslaCoil teslaCoil = teslaCoilObj.GetComponent<TeslaCoil>();
		teslaCoil.range = range;
		teslaCoil.minPeriod = minPeriod;
		teslaCoil.maxPeriod = maxPeriod;
		teslaCoil.concurrentArcs = concurrentArcs;
		return teslaCoil;
	}

	void Start()
	{
		this.StartArcing();
	}

	void StartArcing()
	{
		for(int i = 0; i<this.concurrentArcs; i++)
		{
			StartCoroutine(ArcLoop(true));
		}
		
	}

	IEnumerator ArcLoop(bool first)
	{
		// Once the coil is destroyed, this compares equal to null and the chain stops renewing
		// itself.
		if(this != null)
		{
			// The target is rounded to a whole tile within range of the emitter; tiles within one
			// unit of the coil are skipped, and the loop tries again the next frame.
			Vector3 space = new Vector3(Mathf.Round(this.emitter.position.x + Random.Range(-this.range, this.range)), transform.position.y, Mathf.Round(this.emitter.position.z + Random.Range(-this.range, this.range)));
			
			// only arc if people not standing under spark
			if((space-transform.position).magnitude  > 1)
			{
				// Only the first pass may start at 0, which staggers the chains. With
				// Create(4,3,5,…) the first delay is 0 to 5 seconds and later delays are 3 to 5
				// seconds.
				float delay = Random.Range(first ? 0 : this.minPeriod, this.maxPeriod);
				yield return new WaitForSeconds(delay);
	
				if(GameData.gameState != GameState.PAUSED)
				{
					GlowEffect.Create(space, glowTime);
					// The first spark waits 0.9 seconds, and the rest share 0.1 seconds. With 4
					// sparks the waits are 0.9, 0.025, 0.025 and 0.025, so the last spark fires at
					// 0.975 seconds, just inside the 1-second glow. With no sparks the arc follows
					// the glow at once, and the zero check avoids dividing by zero.
					float sparkTime = this.sparks.Length == 0 ? 0:sparkEffectTime/this.sparks.Length;
					for(int i = 0; i< this.sparks.Length; i++)
					{
						if(i == 0)
						{
							yield return new WaitForSeconds(glowTime-sparkEffectTime);
						}
						else
						{
							yield return new WaitForSeconds(sparkTime);
						}

						this.sparks[i].Play();
					}
	
					// Checked again because the spark waits may have run into a pause.
					if(GameData.gameState != GameState.PAUSED)
					{
						LightningEffect.Create(this.emitter.position, space, arcTime, this.startColor, this.endColor);
						GroundShockEffect.Create(space, shockTime);
					}
				}
			}
			else
			{
				// A rejected tile waits one frame, so retries don't run in the same frame.
				yield return null;
			}
			
			// A new coroutine replaces this one as it ends, so the number of live chains stays at
			// concurrentArcs.
			StartCoroutine(ArcLoop(false));
		}
	}
}
