using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An enemy standing on a claimed cell of the level. Each frame it counts its cooldowns down,
/// turns toward turnDirection, attacks when ready, or else hops to a free walkable neighbouring
/// cell, claiming it. A plain enemy (a zombie) bites a player within its attack range.
/// </summary>
public class Enemy : MonoBehaviour
{
	public int health = 1;
	public float hopSpeed = 4;

	public float minPrimaryAttackRange = 0;
	public float maxPrimaryAttackRange = 1.5f;
	public float primaryAttackWarningPeriod = 0.5f;
	public float primaryAttackDuration = 0.5f;
	public float minPrimaryAttackPeriod = 1;
	public float maxPrimaryAttackPeriod = 3;
	public float minHopPeriod = 1;
	public float maxHopPeriod = 3;
	public string primaryAttackPose = "";
	public string primaryAttackAnimation = "";

	[System.NonSerialized] public Vector3 groundPosition;
	[System.NonSerialized] public Vector3 groundTarget;
	[System.NonSerialized] public Slice slice;
	[System.NonSerialized] public Slice targetSlice;
	[System.NonSerialized] public int curClaim;

	protected MainPlayer player;
	protected float primaryAttackCoolDownRemaining;
	protected bool primaryAttackCoolingDown;
	protected float movementCoolDownRemaining;
	protected bool movementCoolingDown;
	protected Vector3 turnDirection = Vector3.back;
	protected bool isTurning = true;
	protected bool isAttacking;

	private bool dead;

	protected virtual void Start()
	{
		player = MainPlayer.Instance;
		movementCoolDownRemaining = Random.Range(minHopPeriod, maxHopPeriod);
		movementCoolingDown = true;
	}

	void Update()
	{
		if (GameData.gameState == GameState.PAUSED)
			return;

		if (primaryAttackCoolingDown && (primaryAttackCoolDownRemaining -= Time.deltaTime) <= 0)
			primaryAttackCoolingDown = false;
		if (movementCoolingDown && (movementCoolDownRemaining -= Time.deltaTime) <= 0)
			movementCoolingDown = false;

		if (isTurning)
		{
			transform.forward = turnDirection;
			isTurning = false;
		}

		// A hop in progress ends on the target cell, where the enemy joins the target row.
		if (groundPosition != groundTarget)
		{
			groundPosition = Vector3.MoveTowards(groundPosition, groundTarget, hopSpeed * Time.deltaTime);
			transform.position = groundPosition;
			if (groundPosition == groundTarget && slice != targetSlice)
			{
				slice.enemies.Remove(this);
				targetSlice.AddEnemy(this);
				slice = targetSlice;
			}
			return;
		}

		if (isAttacking)
			return;
		if (!primaryAttackCoolingDown && Attack())
		{
			Debug.Log(name + " attacks the player");
			return;
		}
		if (!movementCoolingDown)
			Hop();
	}

	protected virtual bool Attack()
	{
		if (player == null)
			return false;

		Vector3 toPlayer = player.GroundTarget() - groundPosition;
		toPlayer.y = 0;
		if (toPlayer.magnitude < minPrimaryAttackRange || toPlayer.magnitude > maxPrimaryAttackRange)
			return false;

		primaryAttackCoolDownRemaining = primaryAttackDuration + Random.Range(minPrimaryAttackPeriod, maxPrimaryAttackPeriod);
		primaryAttackCoolingDown = true;
		turnDirection = toPlayer.normalized;
		isTurning = true;
		player.Hurt(1);
		return true;
	}

	// Left, right, back or forward, on a cell that is walkable and not claimed.
	void Hop()
	{
		List<Slice> rows = new List<Slice>();
		List<int> columns = new List<int>();
		Slice[] near = { slice, slice, LevelGenerator.Row(slice.Index() - 1), LevelGenerator.Row(slice.Index() + 1) };
		int[] nearColumns = { curClaim - 1, curClaim + 1, curClaim, curClaim };
		for (int i = 0; i < near.Length; i++)
		{
			if (near[i] != null && near[i].IsFree(nearColumns[i]))
			{
				rows.Add(near[i]);
				columns.Add(nearColumns[i]);
			}
		}

		movementCoolDownRemaining = Random.Range(minHopPeriod, maxHopPeriod);
		movementCoolingDown = true;
		if (rows.Count == 0)
			return;

		int pick = Random.Range(0, rows.Count);
		slice.Unclaim(curClaim);
		targetSlice = rows[pick];
		curClaim = columns[pick];
		targetSlice.Claim(curClaim);
		groundTarget = new Vector3(curClaim, targetSlice.SurfaceHeight(), targetSlice.Index());
		turnDirection = (groundTarget - groundPosition).normalized;
		isTurning = true;
	}

	// A hero's or weapon's shot hits as the beam does, pushing along its flight; a kill is recorded.
	void OnTriggerEnter(Collider other)
	{
		Projectile shot = other.GetComponent<Projectile>();
		if (shot == null)
			return;
		Hero hero = MainPlayer.Instance != null ? MainPlayer.Instance.hero : null;
		if (Damage(shot.Damage(), shot.transform.position, shot.transform.forward * 100 * shot.ForceMultiplier(), hero != null ? hero.primaryAttackDestructionEffect : null, true))
			GameServiceManager.Instance.RecordKill();
	}

	/// <summary>
	/// Lowers health; the killing hit frees the enemy's cell, spawns the effect at the hit point
	/// pushed by force (and the score tag when showScoreTag), removes the enemy and returns true.
	/// Later hits return false.
	/// </summary>
	public bool Damage(int damage, Vector3 point, Vector3 force, Object effect, bool showScoreTag)
	{
		if (dead)
			return false;
		health -= damage;
		if (health > 0)
			return false;

		dead = true;
		if (effect != null)
		{
			GameObject e = Instantiate(effect, point, transform.rotation) as GameObject;
			Gibs gibs = e.GetComponent<Gibs>();
			if (gibs != null)
				gibs.AddForce(force);
		}
		if (showScoreTag)
			PrefabFactory.Instance.CreateZombieScoreTag().transform.position = transform.position;
		targetSlice.Unclaim(curClaim);
		slice.enemies.Remove(this);
		Debug.Log(name + " killed");
		Destroy(gameObject);
		return true;
	}
}
