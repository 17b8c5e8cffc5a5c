/*
 * An enemy that lobs TNT or a grenade at the player. Attack accepts a throw only if the player is
 * within the primary range and the line between them is clear. It then sets the attack and
 * movement cooldowns, turns toward the player, and starts WarnAndThrow. That coroutine shows the
 * warning pose, plays the throw animation, and launches once the clip ends. A rejected attack
 * snaps the facing to the nearest grid axis.
 */
using UnityEngine;
using System.Collections;

public class TntThrower : Enemy
{
	public Transform handTransform;
	public bool isTnt;

	/// <summary>
	/// As a Unity layer mask, 1024 is bit 10, so the linecast only tests colliders on layer 10.
	/// </summary>
	private int checkLayerMask = 1024;

	public static TntThrower Create(Slice slice, int x)
	{
		GameObject tntThrowerObj = PrefabFactory.Instance.CreateTntThrower();
        TntThrower tntThrower = tntThrowerObj.GetComponent<TntThrower>();

		// Spawns at column x on the slice surface with its ground target equal to its position, so
		// it starts at rest. It registers with the slice and records the column it claims in
		// curClaim.
		tntThrower.transform.position = new Vector3( x, slice.SurfaceHeight(), slice.Index());
		tntThrower.groundPosition = tntThrower.transform.position;

		tntThrower.groundTarget = tntThrower.groundPosition;
		tntThrower.slice = slice;
		tntThrower.targetSlice = slice;
		slice.AddEnemy(tntThrower);
		slice.Claim(x);
		tntThrower.curClaim = x;
		return tntThrower;
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override bool Attack()
	{
		if(player == null)
		{
			TurnToGrid();
			return false;
		}
		
		Vector3 attackDir = player.GroundTarget() - groundPosition;
		// With y zeroed, height differences between the two don't count toward range.
		attackDir.y = 0;

		float distance = attackDir.magnitude;

		// attack only if we're within range
		if(distance < this.minPrimaryAttackRange ||
		   distance > this.maxPrimaryAttackRange)
		{
			TurnToGrid();
			return false;
		}

		RaycastHit hit;

		// The line runs half a unit above both ground points, and any hit on the masked layer
		// blocks the throw.
		if(Physics.Linecast(this.groundPosition + Vector3.up * 0.5f, player.GroundTarget() + Vector3.up * 0.5f, out hit, checkLayerMask))
		{	
			TurnToGrid();
			return false;
		}

		// Both cooldowns cover the warning and the attack plus a random period. For example, a
		// warning of 1, a duration of 0.5 and a period of 2 to 4 give 3.5 to 5.5 seconds.
		primaryAttackCoolDownRemaining = primaryAttackWarningPeriod + primaryAttackDuration + Random.Range(minPrimaryAttackPeriod, maxPrimaryAttackPeriod);
		primaryAttackCoolingDown = true;
		movementCoolDownRemaining = primaryAttackWarningPeriod + primaryAttackDuration + Random.Range(minHopPeriod, maxHopPeriod);
		movementCoolingDown = true;

		turnDirection = attackDir.normalized;
		isTurning = true;

		isAttacking = true;
		StartCoroutine(WarnAndThrow(distance));

		return true;
	}

	void TurnToGrid()
	{
		// Keeps the dominant horizontal axis, and a tie goes to z. For example, (0.6, 0, -0.8)
		// snaps to back.
		if(Mathf.Abs(turnDirection.x) > Mathf.Abs(turnDirection.z))
		{
			if(turnDirection.x < 0)
			{
				turnDirection = Vector3.left;	
			}
			else
			{
				turnDirection = Vector3.right;
			}
		}
		else
		{
			if(turnDirection.z < 0)
			{
				turnDirection = Vector3.back;	
			}
			else
			{
				turnDirection = Vector3.forward;
			}
		}

		isTurning = true;
	}

	IEnumerator WarnAndThrow(float distance)
	{
		// The warning period is split 25/75. With a period of 2, the pose shows at 0.5 seconds and
		// the throw starts at 2 seconds.
		yield return new WaitForSeconds(primaryAttackWarningPeriod*0.25f);
		Warn();

		yield return new WaitForSeconds(primaryAttackWarningPeriod*0.75f);
		Throw(distance);
	}

	void Warn()
	{
		if(primaryAttackPose != string.Empty)
		{
			GetComponent<Animation>().Play(primaryAttackPose);
		}
	}

	void Throw(float distance)
	{
		if(primaryAttackAnimation != string.Empty)
		{
			GetComponent<Animation>().Play(primaryAttackAnimation);
			// The launch waits for the full length of the throw clip.
			StartCoroutine(WaitThenLaunchGrenade(GetComponent<Animation>().GetClip(primaryAttackAnimation).length, distance));
		}
		else
		{
			LaunchGrenade(distance);
		}
	}

	IEnumerator WaitThenLaunchGrenade(float waitTime, float distance)
	{
		yield return new WaitForSeconds(waitTime);

		LaunchGrenade(distance);
	}

	void LaunchGrenade(float distance)
	{
		if(isTnt)
		{
			TNT tnt = TNT.Create(handTransform.position, handTransform.rotation);
			// Forward times 2 plus up gives about a 26.6-degree lob. The force grows linearly with
			// distance, so a distance of 3 gives 1650. The torque spins the object backward about
			// its right axis.
			tnt.AddForce((transform.forward*2f + transform.up).normalized * 550f * distance);
			tnt.AddTorque(tnt.transform.right * -2000);
			isAttacking = false;
		}
		else
		{
			Grenade grenade = Grenade.Create(handTransform.position, handTransform.rotation);
			grenade.AddForce((transform.forward*2f + transform.up).normalized * 550f * distance);
			grenade.AddTorque(grenade.transform.right * -2000);
			isAttacking = false;
		}
	}
}
