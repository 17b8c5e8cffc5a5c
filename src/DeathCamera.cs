using UnityEngine;

/// <summary>
/// The camera that takes the screenshot shown and shared when the player dies.
/// </summary>
public class DeathCamera : MonoBehaviour
{
	public static DeathCamera Instance;

	void Awake()
	{
		Instance = this;
	}

	// Renders its Camera into the camera's target texture.
	public void TakeScreenshot()
	{
		GetComponent<Camera>().Render();
	}
}
