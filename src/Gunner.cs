/*
 * Enemy that fires a straight projectile at the player. Attack checks that a player exists, that
 * the horizontal distance lies within the primary range, and that a line from the muzzle is clear
 * of layer 10. If so, it arms the attack cooldown, faces the player and runs WarnAndShoot, which
 * plays the pose and then shoots. Unlike Grenadier, it clears its movement cooldown, so it is not
 * held still while attacking.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Gunner : Enemy {
  
  public Transform muzzleTransform;
  public GameObject bulletProjectile;
  public AudioClip shootAudio;

  int checkLayerMask = 1 << 10;
  int shootLayerMask = 1 << 9 | 1 << 10 | 1 << 11;

  public static Gunner Create(Slice slice, int x) {
    GameObject obj = PrefabFactory.Instance.CreateGunner();
    Gunner e = obj.GetComponent<Gunner>();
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
    if (toPlayer.magnitude < minPrimaryAttackRange || toPlayer.magnitude > maxPrimaryAttackRange) {
      TurnToGrid();
      return false;
    }

    RaycastHit hit;
    // The line runs from the muzzle to half a unit above the player's ground target.
    if (Physics.Linecast(muzzleTransform.position, player.GroundTarget() + Vector3.up * 0.5f, out hit, checkLayerMask)) {
      TurnToGrid();
      return false;
    }

    primaryAttackCoolDownRemaining = primaryAttackWarningPeriod + primaryAttackDuration + Random.Range(minPrimaryAttackPeriod, maxPrimaryAttackPeriod);
    primaryAttackCoolingDown = true;
    // Zeroing the movement cooldown leaves the enemy free to move as soon as the attack is
    // committed.
    movementCoolDownRemaining = 0;
    movementCoolingDown = false;
    turnDirection = toPlayer.normalized;
    isTurning = true;
    isAttacking = true;
    StartCoroutine(WarnAndShoot());
  
    return true;
  }

  void TurnToGrid() {
    // Same snapping as Grenadier: the dominant axis of x or z wins, and ties go to z.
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
    // The pose comes a quarter of the way into the warning, and the shot comes at its end.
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
    // With no muzzle or no projectile set, no shot is made, but the attack still ends below.
    if (muzzleTransform != null && bulletProjectile != null) {
      GameObject projectileObj = GameObject.Instantiate(bulletProjectile);
      EnemyProjectile p = projectileObj.GetComponent<EnemyProjectile>();
      p.Init(muzzleTransform.position, fireDirection);
      if (shootAudio != null) {
        // Needs an AudioSource on the same object.
        GetComponent<AudioSource>().PlayOneShot(shootAudio);
      }
    }

    // The attack ends even when nothing was fired.
    isAttacking = false;
    if (primaryAttackAnimation != "") {
      GetComponent<Animation>().Play(primaryAttackAnimation);
    }
  }
  
}
