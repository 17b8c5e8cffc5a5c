/*
 * Enemy whose attack follows Gunner's step for step, built from the Harpoonist prefab. It checks
 * that a player is present, that the ground distance is within the primary range and that the
 * muzzle line is clear of layer 10. It then faces the player, plays a warning pose and fires a
 * projectile along its facing. Failed checks snap its facing to the nearest grid axis.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Harpoonist : Enemy {
  
  public Transform muzzleTransform;
  public GameObject bulletProjectile;
  public AudioClip shootAudio;

  int checkLayerMask = 1 << 10;
  int shootLayerMask = 1 << 9 | 1 << 10 | 1 << 11;

  public static Harpoonist Create(Slice slice, int x) {
    GameObject obj = PrefabFactory.Instance.CreateHarpoonist();
    Harpoonist e = obj.GetComponent<Harpoonist>();
    // Column x at the slice surface, z at the slice index; the column is claimed and remembered in
    // curClaim.
    e.transform.position = new Vector3(x, slice.SurfaceHeight(), slice.Index());
    e.groundPosition = e.transform.position;
    e.groundTarget = e.groundPosition;
    e.slice = slice;
    e.targetSlice = slice;
    slice.AddEnemy(e);
    
    slice.Claim(x);
    e.curClaim = x;
    return e;
  }
	
  // Use this for initialization
  protected override void Start () {
    base.Start();
  }

  protected override bool Attack() {
    // Have to let it know when it is attacking or it will be stuck trying to figure out where all its routes are
    if (player == null) {
      TurnToGrid();
      return false;
    }

    Vector3 toPlayer = (player.GroundTarget() - groundPosition);
    toPlayer.y = 0;
    // Distance is measured with height zeroed, so a player 3 across and 4 ahead is 5 away.
    if (toPlayer.magnitude < minPrimaryAttackRange || toPlayer.magnitude > maxPrimaryAttackRange) {
      TurnToGrid();
      return false;
    }

    RaycastHit hit;
    // Hitting anything on layer 10 between the muzzle and the target cancels the attack.
    if (Physics.Linecast(muzzleTransform.position, player.GroundTarget() + Vector3.up * 0.5f, out hit, checkLayerMask)) {
      TurnToGrid();
      return false;
    }

    // The attack cooldown covers the warning and attack time plus a random gap.
    primaryAttackCoolDownRemaining = primaryAttackWarningPeriod + primaryAttackDuration + Random.Range(minPrimaryAttackPeriod, maxPrimaryAttackPeriod);
    primaryAttackCoolingDown = true;
    movementCoolDownRemaining = 0;
    movementCoolingDown = false;
    turnDirection = toPlayer.normalized;
    isTurning = true;
    isAttacking = true;
    StartCoroutine(WarnAndShoot());
  
    return true;
  }

  void TurnToGrid() {
    // Picks the larger of |x| or |z|, and equal values choose the z axis.
    if (Mathf.Abs(turnDirection.x) > Mathf.Abs(turnDirection.z)) {
      if (turnDirection.x < 0) {
        turnDirection = Vector3.left;
      }
      else {
        turnDirection = Vector3.right;
      }
    } else {
      if (turnDirection.z < 0) {
        turnDirection = Vector3.back;
      }
      else {
        turnDirection = Vector3.forward;
      }
    }
    isTurning = true;
  }

  IEnumerator WarnAndShoot() {
    // A quarter of the warning passes before the pose, and the remaining three quarters before the
    // shot.
    yield return new WaitForSeconds(primaryAttackWarningPeriod * 0.25f);
    Warn();
    yield return new WaitForSeconds(primaryAttackWarningPeriod * 0.75f);
    Shoot();
  }

  void Warn() {
    if (primaryAttackPose != "") {
      GetComponent<Animation>().Play(primaryAttackPose);
    }
  }

  void Shoot() {
    // Send out a projectile
    Vector3 fireDirection = transform.forward;
    if (muzzleTransform != null && bulletProjectile != null) {
      GameObject projectileObj = GameObject.Instantiate(bulletProjectile);
      EnemyProjectile p = projectileObj.GetComponent<EnemyProjectile>();
      p.Init(muzzleTransform.position, fireDirection);
      if (shootAudio != null) {
        GetComponent<AudioSource>().PlayOneShot(shootAudio);
      }
    }

    // Cleared whether or not a projectile was spawned.
    isAttacking = false;
    if (primaryAttackAnimation != "") {
      GetComponent<Animation>().Play(primaryAttackAnimation);
    }
  }
  
}
