using UnityEngine;
using System.Collections;

public class Turret : MonoBehaviour {
	
	public int health = 4;
	public float firePeriod = 3;
	public float waitBeforeFire = 0.5f;
	public float waitAfterFire = 0.5f;
	
	public string straightAnimation;
	public string diagonalAnimation;
	
	public Transform[]	emitters;
	public GameObject	turretTop;
	public GameObject	explosionEffect;
	public GameObject	projectile;
	
	public AudioClip upSound;
	public AudioClip downSound;
	public AudioClip fireSound;
	
	private bool isDead = false;
	private bool isVulnerable = false;
	private float straightAnimationLength = 0;
	private float diagonalAnimationLength = 0;
	
	/// <summary>
	/// Returns true only on the hit that kills, so the kill is counted once; hits are ignored while
	/// the turret is lowered or already dead.
	/// </summary>
	public bool Damage(int damage)
	{
		if (isDead || !isVulnerable)
			return false;

		health -= damage;
		
		if (health <= 0)
		{
			Explode ();
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Removing turretTop also stops any further Fire calls and up/down sounds.
	/// </summary>
	void Explode()
	{
		if (isDead)
			return;
	
		isDead = true;
	
		if (explosionEffect != null)
		{		
			Instantiate(explosionEffect, transform.position, transform.rotation);
		}
		
		if (turretTop != null)
		{
			Destroy (turretTop);
		}
	}
	
	// Use this for initialization
	void Start () {
	
		// Get animation times
		AnimationClip clip = GetComponent<Animation>().GetClip(straightAnimation);
		if (clip != null)
		{
			straightAnimationLength = clip.length;
		}
		
		clip = GetComponent<Animation>().GetClip(diagonalAnimation);
		if (clip != null)
		{
			diagonalAnimationLength = clip.length;
		}
		
		// Adjust fire period so that full-cycle comes out to fire period
		firePeriod = Mathf.Max(0, firePeriod - 2 * Mathf.Max(straightAnimationLength, diagonalAnimationLength) - waitBeforeFire - waitAfterFire);
		
		// A random first delay keeps turrets from firing in sync, and the first direction is a
		// coin flip.
		FireLoop(Random.Range(0.0f, firePeriod), Random.Range(0, 2) == 0);
	}
	
	void FireLoop(float waitTime, bool diagonal)
	{
		StartCoroutine(WaitThenPerform(waitTime, diagonal));
	}
	
	IEnumerator WaitThenPerform(float waitTime, bool diagonal)
	{
		// Ends the loop once the turret is dead and its top destroyed.
		if (isDead && turretTop == null)
			yield break;
	
		// Wait for wait time
		yield return new WaitForSeconds(waitTime);
	
		// Outside the Running state the cycle is skipped but still rescheduled, so the turret
		// resumes later.
		if (GameData.gameState == GameState.Running)
		{
	
		// Animate upwards
		string anim = diagonal ? diagonalAnimation : straightAnimation;
		
		AnimationState state = GetComponent<Animation>()[anim];
		
		if (state != null)
		{
			state.speed = 1.0f;
			state.time = 0;
			GetComponent<Animation>().Play(anim);
		}
		
		if (upSound != null && turretTop != null)
		{
			GetComponent<AudioSource>().PlayOneShot(upSound);
		}
		
		
		// Vulnerability switches at the halfway point of the raise and again at the halfway point
		// of the lower.
		float halfWait = (diagonal ? diagonalAnimationLength : straightAnimationLength) / 2.0f;

			
		
		// wait for first half of animation
		yield return new WaitForSeconds(halfWait);
		
		// Set as vulnerable since turret is entering line of sight
		isVulnerable = true;
		
		// Wait for second half of animation
		yield return new WaitForSeconds(halfWait + waitBeforeFire);
		
		// Fire
		Fire(diagonal);
		
		yield return new WaitForSeconds(waitAfterFire);
		
		// Animate downwards
		if (state != null)
		{
			state.speed = -1.0f;
			// Playing at speed -1 from the clip's end reverses the raise animation.
			state.time = state.length;
			GetComponent<Animation>().Play(anim);
		}
		
		if (downSound != null && turretTop != null)
		{
			GetComponent<AudioSource>().PlayOneShot(downSound);
		}
		
		// wait for first half of animation
		yield return new WaitForSeconds(halfWait);
		
		// Set as not vulnerable since turret is no longer on screen
		isVulnerable = false;
		
		// Wait for second half of animation
		yield return new WaitForSeconds(halfWait);
		
		}
		
		// Alternates between straight and diagonal on every cycle.
		FireLoop(firePeriod, !diagonal);
	}
	
	void Fire(bool diagonal)
	{
		// Don't fire if dead
		if (isDead || turretTop == null || projectile == null || GameData.gameState != GameState.Running)
			return;
	
		foreach(Transform emitter in emitters)
		{
			GameObject pGO = Instantiate(projectile);
			EnemyProjectile p = pGO.GetComponent<EnemyProjectile>();
			p.Init(emitter.transform.position, emitter.transform.forward);
		}

		
		if (fireSound != null)
		{
			GetComponent<AudioSource>().PlayOneShot(fireSound);
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
