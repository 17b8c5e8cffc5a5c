/*
 * A hero whose primary attack spawns primaryAttackEffect and, when that object carries a
 * Projectile, fires it along the given direction with the hero's primary damage and force, then
 * plays the attack sound; the secondary attack does nothing.
 */
using UnityEngine;

public class ProjectileHero : Hero {

	public GameObject primaryAttackEffect;
	public GameObject secondaryAttackEffect;

	public Piercing primaryAttackPiercing;
	public Piercing secondaryAttackPiercing;

	protected override void primaryAttack(Vector3 shotOrigin, Vector3 direction){

		Debug.Log("primary");
		if(primaryAttackEffect != null){
			// The shot is spawned at the hero, and Init then moves it to the primary attack
			// transform; the shotOrigin argument is not read.
			GameObject projectile = Instantiate(primaryAttackEffect, transform.position, transform.rotation) as GameObject;
			Projectile proj = projectile.GetComponent<Projectile>();
			if(proj != null){
				Vector3 origin = PrimaryAttackTransform().position;
				proj.Init(origin, direction, primaryAttackDamage, primaryAttackForceMultiplier, 0);
				PlayPrimaryAttackSound();
			}
		}
	}
	
	protected override void secondaryAttack(Vector3 shotOrigin, Vector3 direction){
	}
}
