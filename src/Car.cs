/*
 * An Obstacle that slides along +x at speed and is destroyed once x leaves [-5,15]. It honks at
 * random intervals of 5 to 20 seconds. Touching an Explosion trigger makes it explode 0.1 seconds
 * later, spawning an explosion and four tire gibs pushed by Force. Burn and IsBurning delegate to
 * an attached Burner.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

// misnomer for interstate obstacle
public class Car : Obstacle 
{
	public AudioClip[] honkSounds;
	private float nextHonkTime;
	
	private const float minHonkPeriod = 5;
	private const float maxHonkPeriod = 20;
	
	public Object explosionObject;
	public Object tireGib;
	
	/// <summary>
	/// Starts at 0 in this class and is read by both the movement and Force.
	/// </summary>
	protected float speed;
	
	void OnTriggerEnter(Collider other)
	{
		Explosion e = other.gameObject.GetComponent<Explosion>();
		if (e != null)
		{
			Explode();
		}
	}
	
	public float Speed()
	{
		return speed;
	}
	
	public void Explode()
	{
		// Started by name with a 0.1 second delay.
		StartCoroutine("DelayAndExplode", 0.1f);
	}
	
	IEnumerator DelayAndExplode(float time)
	{
		yield return new WaitForSeconds(time);
		
		explode();
	}

	void explode()
	{
		if (explosionObject != null)
		{
			Instantiate(explosionObject, transform.position, transform.rotation);
		}
		if (tireGib != null)
		{
			for (int i=0; i<4; i++)
			{
				// All four gibs spawn at the car's position and receive the same force.
				GameObject g = Instantiate(tireGib, transform.position, transform.rotation) as GameObject;
				Gibs gs = g.GetComponent<Gibs>();
				gs.AddForce(Force());
			}
		}
		
		Destroy(gameObject);
	}
	
	public void Burn()
	{
		Burner b = gameObject.GetComponent<Burner>();
		if (b != null)
		{
			b.Ignite();
		}
	}
	
	public bool IsBurning()
	{
		Burner b = gameObject.GetComponent<Burner>();
		if (b != null)
		{
			return b.IsBurning();
		}
		else
		{
			return false;
		}
	}
	
	public Vector3 Force()
	{
		// Scales with speed: a speed of 4 gives (200,0,0).
		return Vector3.right * speed * 50;
	}

	protected virtual void Start () 
	{
		nextHonkTime = Time.time + Random.Range(minHonkPeriod, maxHonkPeriod);
	}
	protected virtual void Update () 
	{
    if (GameData.gameState == GameState.PAUSED)
        return;
			
		// Honks only with an AudioSource and at least one clip; the next honk is rescheduled only
		// when one plays.
		if (GetComponent<AudioSource>() != null && honkSounds.Length > 0 && Time.time > nextHonkTime)
		{
			GetComponent<AudioSource>().PlayOneShot(honkSounds[Random.Range(0, honkSounds.Length)]);
			nextHonkTime = Time.time + Random.Range(minHonkPeriod, maxHonkPeriod);
		}
		
		transform.position += Vector3.right * speed * Time.deltaTime;
		
		// Leaving the road bounds on either side removes the car.
		if (transform.position.x > 15f ||
			transform.position.x < -5f)
		{
			Destroy(this.gameObject);
		}
	}
}
