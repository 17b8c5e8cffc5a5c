using UnityEngine;

/// <summary>
/// The shop's scrolling list of items; told when a purchase succeeds.
/// </summary>
public class ScrollBox3D : MonoBehaviour
{
	void PurchaseSucceeded()
	{
		Debug.Log("ScrollBox3D: purchase succeeded");
	}
}
