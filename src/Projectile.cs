/*
 * Moves a spawned shot forward on each unpaused frame, damages any Obstacle it touches, spawns an
 * optional impact object and then removes itself. Init must run right after instantiation: it
 * places and aims the shot, sets damage and force, strips components outside the shot's level
 * range and schedules expiry.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
	public UnityEngine.Object hitObject;
	public float speed;
	public float timeToLive;
	public ProjectileComponent[] projectileComponents;

	public bool explosive;
	private float forceMultiplier;
	private int damage;

	public Vector3 rotationRate = Vector3.zero;

	private void OnTriggerEnter(Collider other){

		Obstacle obstacle = other.GetComponent<Obstacle>();
		if(obstacle != null){
			obstacle.Hit(damage);
		}

		if(hitObject != null){
			Instantiate(hitObject, transform.position, transform.rotation);
		}

		//destroy self
		Destroy(this.gameObject);
	}

	private void OnCollisionEnter(Collision other){

		Obstacle obstacle = other.collider.GetComponent<Obstacle>();
		if(obstacle != null){
			obstacle.Hit(damage);
		}

		if(hitObject != null){
			Instantiate(hitObject, transform.position, transform.rotation);
		}

		// Child particle systems are stopped and unparented before this object is destroyed, so
		// particles already emitted can fade out; each is removed one second later. The trigger
		// path above does not do this.
		ParticleFix[] particles = this.GetComponentsInChildren<ParticleFix>();
		foreach(ParticleFix particle in particles){
			particle.Stop(true);
			particle.transform.parent = null;
			Destroy(particle.gameObject, 1f);
		}

		//destroy self
		Destroy(this.gameObject);
	}

	public float ForceMultiplier(){
		return forceMultiplier;
	}

	public bool IsExplosive(){
		return explosive;
	}

	public int Damage(){
		return damage;
	}

	public void Init(Vector3 origin, Vector3 direction, int damage, float forceMultiplier, int level = 0)
	{
		Debug.Log("init projectile");
		transform.position = origin;
		transform.forward = direction;
		this.damage = damage;
		this.forceMultiplier = forceMultiplier;

		for(int i = 0; i < projectileComponents.Length; i++){
			ProjectileComponent pc = projectileComponents[i];
			// A component survives only when minLevel <= level <= maxLevel; with level 0, a
			// component spanning 1 to 3 is destroyed.
			if(pc.minLevel > level || pc.maxLevel < level){
				Destroy(pc);
			}
		}

		// This caps the lifetime at timeToLive seconds when nothing is hit.
		Destroy(this.gameObject, timeToLive);
	}

	private void Update(){

		if(GameData.gameState == GameState.PAUSED){
			return;
		}

		// The step scales with frame time: at speed 10 and deltaTime 0.02 the shot moves 0.2 units
		// along its facing.
		transform.position += transform.forward * speed * Time.deltaTime;
		if(rotationRate != Vector3.zero){
			transform.Rotate(rotationRate * Time.deltaTime);
		}
	}
}
