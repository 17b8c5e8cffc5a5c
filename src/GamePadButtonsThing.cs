using UnityEngine;
using InControl;

/// <summary>
/// Hides the controls breakdown on the first gamepad input after dismissTime, noting that it was seen.
/// </summary>
public class GamePadButtonsThing : MonoBehaviour 
{
    private float dismissTime;

	// Use this for initialization
	void OnEnable ()
    {
        if (PlayerPrefs.HasKey("seenButtonControls"))
        {
            // If the screen was already seen, it can be dismissed at once. On the first view,
            // input is ignored for 2 seconds so the same press that opened it cannot close it.
            dismissTime = Time.time;
        }
        else
        {
            dismissTime = Time.time + 2;
        }
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (InputManager.ActiveDevice.AnyButton.WasPressed)
        {
            if (Time.time > dismissTime)
            {
                // now at menu - dropping, set inactive
                PlayerPrefs.SetInt("seenButtonControls", 1);
                gameObject.SetActive(false);
            }
        }
        else if (InputManager.ActiveDevice.LeftStick.WasPressed)
        {
            if (Time.time > dismissTime)
            {
                // now at menu - dropping, set inactive
                PlayerPrefs.SetInt("seenButtonControls", 1);
                gameObject.SetActive(false);
            }
        }
        else if (InputManager.ActiveDevice.RightStick.WasPressed)
        {
            if (Time.time > dismissTime)
            {
                // now at menu - dropping, set inactive
                PlayerPrefs.SetInt("seenButtonControls", 1);
                gameObject.SetActive(false);
            }
        }
        else if (InputManager.ActiveDevice.DPad.WasPressed)
        {
            if (Time.time > dismissTime)
            {
                // now at menu - dropping, set inactive
                PlayerPrefs.SetInt("seenButtonControls", 1);
                gameObject.SetActive(false);
            }
        }
	}
}
