using UnityEngine;

/// <summary>
/// The player's character. The player's tap calls Attack, which runs the primary attack from half
/// a unit above the hero's ground.
/// </summary>
public abstract class Hero : MonoBehaviour
{
	public float primaryAttackRange = 8;
	public int primaryAttackDamage = 1;
	public float primaryAttackForceMultiplier = 1;
	public GameObject primaryAttackDestructionEffect;
	public Transform primaryAttackTransform;
	public AudioClip primaryAttackSound;

	public void Attack(Vector3 direction)
	{
		primaryAttack(transform.position + Vector3.up * 0.5f, direction);
	}

	public Transform PrimaryAttackTransform()
	{
		return primaryAttackTransform != null ? primaryAttackTransform : transform;
	}

	public void PlayPrimaryAttackSound()
	{
		if (primaryAttackSound != null)
			GetComponent<AudioSource>().PlayOneShot(primaryAttackSound);
	}

	protected abstract void primaryAttack(Vector3 shotOrigin, Vector3 direction);

	protected abstract void secondaryAttack(Vector3 shotOrigin, Vector3 direction);
}
