using UnityEngine;

/// <summary>
/// A weapon the player holds. Its ammo meter goes to PowerupsGUI when it is taken up and after
/// every shot. Its shots deal damage and push by forceMultiplier.
/// </summary>
public abstract class Weapon : MonoBehaviour
{
	public WeaponType weaponType;
	public int ammo;
	public int damage = 1;
	public float forceMultiplier = 1;

	void Start()
	{
		PowerupsGUI.UpdateGUI(weaponType, ammo);
	}

	/// <summary>
	/// Fires; true once the ammo is gone.
	/// </summary>
	public bool Fire(Vector3 visualOrigin, Vector3 shotOrigin, Vector3 direction)
	{
		bool empty = attack(visualOrigin, shotOrigin, direction);
		PowerupsGUI.UpdateGUI(weaponType, ammo);
		return empty;
	}

	protected abstract bool attack(Vector3 visualOrigin, Vector3 shotOrigin, Vector3 direction);
}
