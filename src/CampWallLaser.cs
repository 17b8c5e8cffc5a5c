using UnityEngine;


/// <summary>
/// An Obstacle whose paired posts fire beams at each other. Only the post that receives a slave
/// through SetSlave runs the cycle. It schedules a zap after a random cooldown and ramps the
/// warning light and cube colour on both posts during the last warnTime seconds. At the zap it
/// spawns two Beam effects, between the top emitters and between the bottom emitters, plus a brief
/// damage volume and a sound. Posts without a slave do nothing in Update, and the master drives
/// their lights.
/// </summary>
public class CampWallLaser : Obstacle
{
	public Transform topEmitter;
	public Transform bottomEmitter;
	public float warnTime = 1.0f;
	public Light warningLight;
	public GameObject beamEffect;
	public float minCoolDownTime;
	public float maxCoolDownTime;
	public float minZapTime;
	public float maxZapTime;
	public AudioClip zapAudio;
	public GameObject lightCube;
	public Color lightCubeOffColor;
	public Color lightCubeOnColor;

	public GameObject playerDamagingCollider;
	
	private CampWallLaser slave;
	
	/// <summary>
	/// Zero until SetSlave schedules the first zap; the zero checks in Update keep anything from
	/// firing or warning before then.
	/// </summary>
	private float nextZapStart;
	
	private float onIntensity;
	
	private float warnStart;
	
	private float zapTime;
	
	public void SetSlave(CampWallLaser slave)
	{
		this.slave = slave;
		// The first zap comes a random cooldown after pairing.
		nextZapStart = Time.time + Random.Range(minCoolDownTime, maxCoolDownTime);
		warnStart = nextZapStart - warnTime;
	}
	
	void Start()
	{
		// Keeps the designed intensity as the warning target, then starts dark.
		onIntensity = warningLight.intensity;
		warningLight.intensity = 0;
		lightCube.GetComponent<Renderer>().material.color = lightCubeOffColor;
	}
	
	void Update()
	{
    if (GameData.gameState == GameState.PAUSED)
        return;
			
		if (slave == null) return;
		
		if (Time.time >= nextZapStart && nextZapStart != 0)
		{
			zapTime = Random.Range(minZapTime,maxZapTime);
			// The next zap follows this zap's duration plus a fresh cooldown: a 0.5 second zap and
			// a 2 second cooldown put it 2.5 seconds later, with the warning starting at 1.5
			// seconds when warnTime is 1.
			nextZapStart = Time.time + zapTime + Random.Range(minCoolDownTime, maxCoolDownTime);
			warnStart = nextZapStart - warnTime;
			
			// both beams
			
			GameObject beam = Instantiate(beamEffect);
			Beam be = beam.GetComponent<Beam>();
			
			float length = (topEmitter.position - slave.topEmitter.position).magnitude;
			// Scales the prefab's point count by the gap length, so 4 points over a 3-unit gap
			// become 12.
			be.MulNumPoints(length);
			be.Init(topEmitter.position, slave.topEmitter.position);
			
			beam = Instantiate(beamEffect);
			be = beam.GetComponent<Beam>();
			be.MulNumPoints(length);
			be.Init(bottomEmitter.position, slave.bottomEmitter.position);
			
			if (playerDamagingCollider != null)
			{
				GameObject collider = Instantiate(playerDamagingCollider);
				PlayerDamagingCollider pdc = collider.GetComponent<PlayerDamagingCollider>();
				// The damage box is centred between the four emitters of the pair and spans the gap;
				// it lasts 0.4 seconds.
				pdc.Init((bottomEmitter.position + topEmitter.position + slave.bottomEmitter.position + slave.topEmitter.position)/4, new Vector3(length,1,0.4f), 0.4f);
			}
			
			if (zapAudio != null) GetComponent<AudioSource>().PlayOneShot(zapAudio);
		}
		
		if (Time.time >= warnStart && warnStart != 0)
		{
			// Ramps from 0 at warnStart to onIntensity at the zap; the zap moves warnStart forward
			// in the same frame, so the lights go dark at once. Lerp clamps t, so the cube colour
			// reaches full once the intensity reaches 1.
			float intensity = Mathf.Lerp(0, onIntensity, (Time.time - warnStart)/warnTime);
			warningLight.intensity = intensity;
			slave.warningLight.intensity = intensity;
			
			lightCube.GetComponent<Renderer>().material.color = Color.Lerp(lightCubeOffColor, lightCubeOnColor, intensity);
			slave.lightCube.GetComponent<Renderer>().material.color = Color.Lerp(lightCubeOffColor, lightCubeOnColor, intensity);
		}
		else
		{
			warningLight.intensity = 0;
			slave.warningLight.intensity = 0;
			
			lightCube.GetComponent<Renderer>().material.color = lightCubeOffColor;
			slave.lightCube.GetComponent<Renderer>().material.color = lightCubeOffColor;
		}
	}
}
