using UnityEngine;
using InControl;

/// <summary>
/// Waits for any gamepad input, then shows the controls breakdown once. Once the seenButtonControls
/// key exists, the object destroys itself instead.
/// </summary>
public class GamePadButtonsScreen : MonoBehaviour 
{
    /*
     * This script is on an inactive object in the scene.
     * We press a button, then we enable the gameObject this script is on, where we read in a button and turn on the
     * correct GameObject to show the input breakdown.
     */

	public GameObject gamePadButtonsObj;

	void Update()
	{


        // check if the key exists, if it doesn't, destroy our gameObjectand script, for good
        if (PlayerPrefs.HasKey("seenButtonControls"))        // this key is set when we leave the breakdown scrren
        {
			// Destroy takes effect at the end of the frame, so return before the input checks below.
			Destroy(gameObject);	// gotta explicitly remove this. might wanna use a prefs instead to track  
			return;
        }

		// kill this gameobject, turn on the buttons
		if (InputManager.ActiveDevice.AnyButton.WasPressed)
		{
			// uh oh sparghetti-o
			gamePadButtonsObj.SetActive(true);
			Destroy(gameObject);		// tell the buttons screen that we're done here, kill yourself and remove all traces of this forever
		}
        else if (InputManager.ActiveDevice.LeftStick.WasPressed)
        {
            // uh oh sparghetti-o
            gamePadButtonsObj.SetActive(true);
            Destroy(gameObject);        // tell the buttons screen that we're done here, kill yourself and remove all traces of this forever
        }
        else if (InputManager.ActiveDevice.RightStick.WasPressed)
        {
            // uh oh sparghetti-o
            gamePadButtonsObj.SetActive(true);
            Destroy(gameObject);        // tell the buttons screen that we're done here, kill yourself and remove all traces of this forever
        }
        else if (InputManager.ActiveDevice.DPad.WasPressed)
        {
            // uh oh sparghetti-o
            gamePadButtonsObj.SetActive(true);
            Destroy(gameObject);        // tell the buttons screen that we're done here, kill yourself and remove all traces of this forever
        }
	}
}
