using UnityEngine;

/// <summary>
/// Keeps the no-ads purchase, saved under "noAds" so it holds across runs, and the ad platform
/// that the ad config names.
/// </summary>
public class AdController : MonoBehaviour
{
	public int adPlatform;

	private static AdController instance;

	void Awake()
	{
		instance = this;
	}

	public static AdController Instance()
	{
		return instance;
	}

	public void BoughtNoAds()
	{
		PlayerPrefs.SetInt("noAds", 1);
		PlayerPrefs.Save();
		Debug.Log("AdController: no ads from now on");
	}

	public void SetAdPlatform(int platform)
	{
		adPlatform = platform;
		Debug.Log("AdController: ad platform " + platform);
	}
}
