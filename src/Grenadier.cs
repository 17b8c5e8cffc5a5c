/*
 * Enemy that lobs a grenade at the player, or TNT when isTnt is set. Attack goes ahead only if a
 * player exists, the horizontal distance lies within the primary range, and the line to the player
 * is clear of layer 10. On success it sets both cooldowns, turns toward the player and starts
 * WarnAndThrow, which plays the pose, then the throw animation, then launches. Any failed check
 * snaps the facing back to a grid axis.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Grenadier : Enemy {

  public Transform handTransform;
  public bool isTnt;

  /// <summary>
  /// Only layer 10 blocks the line-of-sight check.
  /// </summary>
  int checkLayerMask = 1 << 10;

  public static Grenadier Create(Slice slice, int x) {
    GameObject obj = PrefabFactory.Instance.CreateGrenadier();
    Grenadier e = obj.GetComponent<Grenadier>();
    // Stands on column x at the slice surface, with z equal to the slice index, and claims that
    // column in the slice.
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

    // Height is dropped so that range is judged on the ground plane only.
    toPlayer.y = 0;
    float distance = toPlayer.magnitude;
    if (distance < minPrimaryAttackRange || distance > maxPrimaryAttackRange) {
      TurnToGrid();
      return false;
    }

    RaycastHit hit;
    // Both ends are raised 0.5 units, and any layer 10 hit between them cancels the throw.
    if (Physics.Linecast(groundPosition + Vector3.up * 0.5f, player.GroundTarget() + Vector3.up * 0.5f, out hit, checkLayerMask)) {
      TurnToGrid();
      return false;
    }

    primaryAttackCoolDownRemaining = primaryAttackWarningPeriod + primaryAttackDuration + Random.Range(minPrimaryAttackPeriod, maxPrimaryAttackPeriod);
    primaryAttackCoolingDown = true;
    // Movement is also held off for the whole warning and attack time plus a random hop delay, so
    // the enemy stands still while throwing.
    movementCoolDownRemaining = primaryAttackWarningPeriod + primaryAttackDuration + Random.Range(minHopPeriod, maxHopPeriod);
    movementCoolingDown = true;
    turnDirection = toPlayer.normalized;
    isTurning = true;
    isAttacking = true;
    StartCoroutine(WarnAndThrow(distance));
  
    return true;
  }

  void TurnToGrid() {
    // Snaps to whichever of x or z dominates, and a tie goes to z: (0.7, 0, -0.7) becomes back,
    // and a zero vector becomes forward.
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

  IEnumerator WarnAndThrow(float distance) {
    // The pose plays a quarter of the way into the warning, and the throw comes at its end.
    yield return new WaitForSeconds(primaryAttackWarningPeriod * 0.25f);
    Warn();
    yield return new WaitForSeconds(primaryAttackWarningPeriod * 0.75f);
    Throw(distance);
  }

  void Warn() {
    if (primaryAttackPose != "") {
      GetComponent<Animation>().Play(primaryAttackPose);
    }
  }

  void Throw(float distance) {
    if (primaryAttackAnimation != "") {
      GetComponent<Animation>().Play(primaryAttackAnimation);
      StartCoroutine(WaitThenLaunchGrenade(GetComponent<Animation>().GetClip(primaryAttackAnimation).length, distance));
    } else {
      LaunchGrenade(distance);
    }
  }

  IEnumerator WaitThenLaunchGrenade(float waitTime, float distance) {
    yield return new WaitForSeconds(waitTime);
    LaunchGrenade(distance);
  }

  void LaunchGrenade(float distance) {
    if (isTnt) {
      TNT t = TNT.Create(handTransform.position, handTransform.rotation);
      // Aims about 27 degrees above forward, because forward twice plus up normalizes to that
      // slope. Force grows with distance, so a player 4 units away gets 2200.
      t.AddForce((transform.forward * 2 + transform.up).normalized * 550 * distance);
      t.AddTorque(t.transform.right * -2000);
      // isAttacking clears only here, after the projectile leaves.
      isAttacking = false;
    } else {
      Grenade g = Grenade.Create(handTransform.position, handTransform.rotation);
      g.AddForce((transform.forward * 2 + transform.up).normalized * 550 * distance);
      g.AddTorque(g.transform.right * -2000);
      isAttacking = false;
    }
  }
}
