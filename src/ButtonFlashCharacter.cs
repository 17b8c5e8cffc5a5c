/*
 * Flashes a UI Image between its original colour and flashColor while
 * GameData.newCharacterAvailable is 1; CharButtonPressed clears that flag, which stops the
 * flashing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonFlashCharacter : MonoBehaviour 
{
	public Color flashColor;
	public float flashOn = 0.16f;
	public float flashOff = 0.3f;
	
	Color originalColor;
	
	Image image;
	
	float changeTime;
	bool isColor1;
	 
	void Start ()
	{
		image = GetComponent<Image>();
		originalColor = image.color;
	}
	void Update()
	{
		if (GameData.newCharacterAvailable == 1)
		{
			// isColor1 means the original colour is showing: it holds for flashOff seconds before
			// switching to flashColor, and flashColor holds for flashOn seconds before switching
			// back.
			if ((isColor1 && Time.time - changeTime >= flashOff) || 
			    (!isColor1 && Time.time - changeTime >= flashOn))
			{
				if (isColor1)
				{
					image.color = flashColor;
					isColor1 = false;
				}
				else
				{
					image.color = originalColor;
					isColor1 = true;
				}
				changeTime = Time.time;
			}
		}
	}
	
	void OnEnable()
	{
		isColor1 = true;
		// Each enable restarts the cycle on the original colour; image is still null the first
		// time, because OnEnable runs before Start.
		if (image != null) image.color = originalColor;
		changeTime = Time.time;
	}
	
	public void CharButtonPressed()
	{
		GameData.newCharacterAvailable = 0;
	}
}
