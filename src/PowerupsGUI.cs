/*
 * Maps weapon and pickup types to their meter panels and keeps the list of visible panels, where
 * each panel's list index is its rank. The first positive value for a panel that is not in the
 * list shows it at the bottom rank and plays the attached AudioSource if one exists. Later values
 * only update the meter. When a panel finishes hiding it calls RemoveItem, which renumbers the
 * panels that are left. Awake registers the instance that serves the static calls, and those calls
 * do nothing while no instance is registered.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerupsGUI : MonoBehaviour
{
	public PowerupGUIItem pistolItem;
	public PowerupGUIItem m16Item;
	public PowerupGUIItem shotgunItem;
	public PowerupGUIItem laserItem;
	public PowerupGUIItem rpgItem;
	public PowerupGUIItem chainsawItem;
	public PowerupGUIItem lightningItem;

	public PowerupGUIItem speedupItem;
	public PowerupGUIItem shieldItem;
	public PowerupGUIItem magnetItem;

	/// <summary>
	/// Order is display order: index equals the rank passed to Show or SetRank.
	/// </summary>
	private List<PowerupGUIItem> activePowerups;

	private static PowerupsGUI gui;

	public static void UpdateGUI (WeaponType weaponType, float value)
	{
		if (gui == null)
		{
			return;
		}

		gui.updateGUI(weaponType, value);
	}

	public void updateGUI (WeaponType weaponType, float value)
	{
		PowerupGUIItem item;

		switch (weaponType)
		{
			case WeaponType.Pistol:
				item = pistolItem;
				break;
			case WeaponType.M16:
				item = m16Item;
				break;
			case WeaponType.Shotgun:
				item = shotgunItem;
				break;
			case WeaponType.Laser:
				item = laserItem;
				break;
			case WeaponType.RPG:
				item = rpgItem;
				break;
			case WeaponType.Chainsaw:
				item = chainsawItem;
				break;
			case WeaponType.Lightning:
				item = lightningItem;
				break;
			default:
				return;
		}

		if (!activePowerups.Contains(item))
		{
			// A zero or negative value for a panel that is not shown is ignored, so a panel never
			// appears only to hide again.
			if (value <= 0)
			{
				return;
			}

			// Count is read before Add, so the new rank equals the index the panel takes in the
			// list.
			item.Show(activePowerups.Count);
			activePowerups.Add(item);

			if (GetComponent<AudioSource>() != null)
			{
				GetComponent<AudioSource>().Play();
			}
		}

		item.SetValue(value);
	}

	public static void UpdateGUI (PickupType powerupType, float value)
	{
		if (gui == null)
		{
			return;
		}

		gui.updateGUI(powerupType, value);
	}

	public void updateGUI (PickupType powerupType, float value)
	{
		PowerupGUIItem item;

		switch (powerupType)
		{
			case PickupType.Speed:
				item = speedupItem;
				break;
			case PickupType.Shield:
				item = shieldItem;
				break;
			case PickupType.Magnet:
				item = magnetItem;
				break;
			default:
				return;
		}

		if (!activePowerups.Contains(item))
		{
			if (value <= 0)
			{
				return;
			}

			item.Show(activePowerups.Count);
			activePowerups.Add(item);

			if (GetComponent<AudioSource>() != null)
			{
				GetComponent<AudioSource>().Play();
			}
		}

		item.SetValue(value);
	}

	public static void RemoveItem (PowerupGUIItem item)
	{
		if (gui == null)
		{
			return;
		}

		gui.removeItem(item);
	}

	public void removeItem (PowerupGUIItem item)
	{
		activePowerups.Remove(item);

		// Removing the middle of three panels turns the former rank 2 into rank 1, and Update then
		// slides it up into the gap.
		for (int i = 0; i < activePowerups.Count; i++)
		{
			activePowerups[i].SetRank(i);
		}
	}



	// Use this for initialization
	void Awake ()
	{
		activePowerups = new List<PowerupGUIItem>();
		gui = this;
	}
	
	void OnDestroy ()
	{
		// Clearing the reference makes later static calls return early instead of reaching a
		// destroyed object.
		gui = null;
	}
}
