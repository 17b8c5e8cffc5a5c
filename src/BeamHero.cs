/*
 * A Hero whose primary attack fires a hitscan beam after a waitTime delay; its secondary attack
 * does nothing. The delayStart coroutine spawns the effect and casts a ray from shotOrigin. It
 * walks the hits nearest first, damaging each enemy, turret or obstacle once and recording kills,
 * and stops where the piercing rules block the beam. It then places an impact effect at the end
 * point. Finally it draws one Beam to that end point from PrimaryAttackTransform and from each
 * transform beneath it.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class BeamHero : Hero
{
	public GameObject primaryAttackEffect;
	public GameObject secondaryAttackEffect;
	
	public Piercing primaryAttackPiercing;
	public Piercing secondaryAttackPiercing;
	
	public GameObject primaryAttackImpactEffect;
	
    public float waitTime;
	
	/// <summary>
	/// Fixed layer mask passed to RaycastAll, which limits the colliders the beam can hit.
	/// </summary>
	const int layerMask = 3584;
	
	protected override void primaryAttack(Vector3 shotOrigin, Vector3 direction)
	{
        Debug.Log("primary");
		StartCoroutine(delayStart(shotOrigin, direction));
	}
	
	protected override void secondaryAttack(Vector3 shotOrigin, Vector3 direction)
	{
	}

    private IEnumerator delayStart(Vector3 shotOrigin, Vector3 direction)
    {
        yield return new WaitForSeconds(waitTime);
        if (primaryAttackEffect != null)
		{
			GameObject ae = (GameObject)Instantiate(primaryAttackEffect, transform.position, transform.rotation);
			
			Beam beamTrail = ae.GetComponent<Beam>();
			if (beamTrail != null)
			{
				Transform pt = PrimaryAttackTransform();
				
				Vector3 ptPosition = pt.position;
				
				// Distance along the shot direction between shotOrigin and the visible beam start;
				// Project followed by magnitude drops the sign. Example: a start 1.5 units ahead
				// gives 1.5.
				float initPosOffset = Vector3.Project(ptPosition-shotOrigin, direction).magnitude;
				
    			// Objects killed by this shot, so each kill is recorded once.
    			List<GameObject> hitEnemies = new List<GameObject>();
    			int numHit = 0;
    			PlayPrimaryAttackSound();
					
					// Every object already damaged by this shot, so an object hit on several
					// colliders takes damage only once.
					List<GameObject> visitedEnemies = new List<GameObject>();
					
					Vector3 beamDirection = direction;
					
					// Default end point at full range from the beam start, used when nothing stops
					// the beam.
					Vector3 endPoint = ptPosition + beamDirection * primaryAttackRange;
					RaycastHit[] hitList;
					
					List<RaycastHit> remainingHits = new List<RaycastHit>();
					// The ray starts at shotOrigin, so a hit's end point lies its distance less
					// initPosOffset from ptPosition along the same direction.
					hitList = Physics.RaycastAll (shotOrigin, beamDirection, primaryAttackRange, layerMask);
					foreach(RaycastHit h in hitList)
					{
						remainingHits.Add(h);
					}
					
					bool stopped = false;
					while (remainingHits.Count > 0 && !stopped) 
					{
						// RaycastAll does not guarantee any order, so each pass picks the nearest
						// remaining hit by scanning the whole list.
						RaycastHit nearestHit = remainingHits[0];
						
						foreach(RaycastHit h in remainingHits)
						{
							if (h.distance < nearestHit.distance)
							{
								nearestHit = h;
							}
						}
						
						Enemy enemy = nearestHit.collider.gameObject.GetComponent<Enemy>();
						Turret turret = nearestHit.collider.gameObject.GetComponentInParent<Turret>();
						if (turret == null) turret = nearestHit.collider.GetComponent<Turret>();
				

						if (enemy != null && !visitedEnemies.Contains(enemy.gameObject)) {
								
							visitedEnemies.Add (enemy.gameObject);
					
							// The knockback is the beam direction scaled by 100 and the force
							// multiplier.
							bool killedThis = enemy.Damage (primaryAttackDamage, nearestHit.point, beamDirection * 100 * primaryAttackForceMultiplier, primaryAttackDestructionEffect, true);
					
							if (killedThis && !hitEnemies.Contains (enemy.gameObject)) {
								hitEnemies.Add (enemy.gameObject);
								GameServiceManager.Instance.RecordKill ();
								numHit += 1;
							}

							if (primaryAttackPiercing == Piercing.NONE) {
								// Converts the ray distance into a distance from the beam start: a
								// hit at 8 with an offset of 1.5 ends the beam 6.5 units from
								// ptPosition.
								endPoint = ptPosition + beamDirection * (nearestHit.distance - initPosOffset);
								stopped = true;
							}
						} 
						else if (turret != null && !visitedEnemies.Contains(turret.gameObject))
						{
							visitedEnemies.Add(turret.gameObject);
		
							bool killedThis = turret.Damage(primaryAttackDamage);
						
							if (killedThis && !hitEnemies.Contains(turret.gameObject))
							{
								hitEnemies.Add(turret.gameObject);
								GameServiceManager.Instance.RecordKill();
								numHit += 1;
							}
						
							if (primaryAttackPiercing == Piercing.NONE)
							{
								endPoint = ptPosition + beamDirection*(nearestHit.distance - initPosOffset);
								stopped = true;	
							}
						}
						else
						{
							// Obstacles are always damaged, but they stop the beam only when
							// CanPierce rejects this piercing level; the NONE check does not apply
							// to them.
							Obstacle o = nearestHit.collider.gameObject.GetComponent<Obstacle>();
							if (o != null && !visitedEnemies.Contains(o.gameObject))
							{
								visitedEnemies.Add(o.gameObject);
								
								o.Hit(primaryAttackDamage);
								if(!o.CanPierce(primaryAttackPiercing))
								{
									endPoint = ptPosition + beamDirection*(nearestHit.distance - initPosOffset);
									stopped = true;	
								}
							}
						}
							// Removes the handled hit; the loop ends when no hits remain or the
							// beam has stopped.
							remainingHits.Remove(nearestHit);
					}
					
					// Any damaged object triggers the impact effect, so with piercing it appears
					// at the full-range end point.
					if (primaryAttackImpactEffect != null && visitedEnemies.Count > 0)
					{
						Instantiate(primaryAttackImpactEffect, endPoint, transform.rotation);
					}
    			
    			// GetComponentsInChildren includes pt itself, so at least one beam is drawn. The
    			// first beam reuses the effect spawned above and later ones instantiate fresh
    			// copies. Each beam is given its child transform to follow.
    			foreach (Transform childPt in pt.GetComponentsInChildren<Transform>())
    			{
    				if (ae == null)
    				{
    					ae = (GameObject)Instantiate(primaryAttackEffect, transform.position, transform.rotation);
    				}
    				if (beamTrail == null)
    				{
						beamTrail = ae.GetComponent<Beam>();
    				}
    				beamTrail.Init(childPt.position, endPoint, 0, childPt);
    				ae = null;
    				beamTrail = null;
    			}
			}
		}
	}
}
