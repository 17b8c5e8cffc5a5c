/*
 * Drives a monster bound to one slice. It sits in a hidden pose, and on a random cooldown it jumps
 * to a death-index column of that slice, turns, and plays its attack animation. Spit,
 * PlayParticles and the Play*Audio methods are public entry points that fire the projectile,
 * particles and clips. The monster destroys itself once its slice reference reads as null.
 */
using UnityEngine;


public class TadpoleMonster : MonoBehaviour
{
	public string hiddenPose;
	public string attackAnimation;
	public GameObject spitProjectile;
	public Transform mouthTransform;

	public AudioClip spitAudio;
	public AudioClip surfaceAudio;
	public AudioClip diveAudio;

	private Slice slice;

	private float nextAttack;
	public float minAttackCooldown;
	public float maxAttackCooldown;

	public void PlaySpitAudio()
	{
		if(this.spitAudio != null)
		{
			GetComponent<AudioSource>().PlayOneShot(this.spitAudio);
		}
	}

	public void PlaySurfaceAudio()
	{
		if(this.surfaceAudio != null)
		{
			GetComponent<AudioSource>().PlayOneShot(this.surfaceAudio);
		}
	}

	public void PlayDiveAudio()
	{
		if(this.diveAudio != null)
		{
			GetComponent<AudioSource>().PlayOneShot(this.diveAudio);
		}
	}
	
	public static TadpoleMonster Create(Slice slice)
	{
		GameObject tadpoleMonsterObj = PrefabFactory.Instance.CreateTadpoleMonster();
        TadpoleMonster tadpoleMonster = tadpoleMonsterObj.GetComponent<TadpoleMonster>();
		// The offsets are added to the prefab's own position, so x keeps the prefab's value until
		// the first attack moves it.
		tadpoleMonster.transform.position += Vector3.up * slice. SurfaceHeight() + Vector3.forward * slice.Index();
		tadpoleMonster.slice = slice;
		return tadpoleMonster;
	}
	
	void Start()
	{
		// The first attack falls anywhere from 0 to maxAttackCooldown, which staggers monsters
		// created together; later attacks use the min..max range.
		this.nextAttack = Time.time+Random.Range(0, this.maxAttackCooldown);

		GetComponent<Animation>().Play(hiddenPose);
	}
	
	void Update()
	{
		// A destroyed Slice compares equal to null under Unity's overloaded equality, so the
		// monster goes away with its slice.
		if(this.slice == null)
		{
			Destroy(this.gameObject);
			return;
		}

		if(Time.time >= this.nextAttack)
		{
			this.nextAttack = Time.time+Random.Range(this.minAttackCooldown, this.maxAttackCooldown);
			DoAttack();
		}
    }

	void DoAttack()
	{
		MainPlayer player = MainPlayer.Instance;
	
		if(player != null && this.slice != null)
		{
			int randindex = this.slice.GetRandomDeathIndex();
			// -1 means the slice offers no column, so this cycle passes without an attack, though
			// the cooldown is already reset.
			if(randindex != -1)
			{
				this.transform.position = new Vector3(randindex, this.transform.position.y, this.transform.position.z);

				// face player
				this.transform.forward = new Vector3(this.transform.position.x-player.transform.position.x, 0, this.transform.position.z-player.transform.position.z).normalized;

				GetComponent<Animation>().Play(attackAnimation);
			}
		}
	}

	public void Spit()
	{
		// DoAttack sets forward to point from the player toward the monster, so negating it aims
		// the spit at the player on the ground plane.
		Vector3 attackDir = new Vector3(-transform.forward.x, 0, -transform.forward.z);

		if(this.mouthTransform != null && this.spitProjectile != null)
        {
			GameObject spitProjectileObject = Instantiate(spitProjectile);
			EnemyProjectile proj = spitProjectileObject.GetComponent<EnemyProjectile>();

			proj.Init(this.mouthTransform.position, attackDir);

			if(this.spitAudio != null)
			{
				GetComponent<AudioSource>().PlayOneShot(this.spitAudio);
			}
        }
	}

	public void PlayParticles()
	{
		foreach(ParticleFix particles in GetComponentsInChildren<ParticleFix>())
		{
			particles.Emit(50);
		}
	}
}
