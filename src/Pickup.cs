using UnityEngine;

/// <summary>
/// A coin, power-up or weapon lying in a row.
/// </summary>
public class Pickup : MonoBehaviour
{
	public static Pickup CreatePistolOrShotgun()
	{
		WeaponType type = Random.Range(0, 2) == 0 ? WeaponType.Pistol : WeaponType.Shotgun;
		return PrefabFactory.Instance.CreateWeaponPickup((int)type).GetComponent<Pickup>();
	}
}
