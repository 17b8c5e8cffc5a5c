/*
 * Shows a cross-promotion button from the second session on, kept hidden until an icon texture and
 * a platform-specific target link have both downloaded. The button persists across scene loads and
 * removes itself when a download fails, when the link is empty, or once it has been pressed.
 * GameData keeps the last link and a pressed flag, and a new link clears that flag.
 */
using UnityEngine;
using System.Collections;

public class PromoButton : MonoBehaviour {

	public GameObject objectToTexture;
	public string textureQueryUrl = "http://www.garsarel.ca/crossPromo/icon_ch.png";
	public string destinationQueryUrl_and = "http://www.garsarel.ca/crossPromo/url_ch_and.txt";
	public string destinationQueryUrl_ios = "http://www.garsarel.ca/crossPromo/url_ch_ios.txt";
	public string destinationQueryUrl_amz = "http://www.garsarel.ca/crossPromo/url_ch_amz.txt";

	private string destinationUrl = string.Empty;

	void Start()
	{
		// A numSessions value of 1 or less skips the promo entirely.
		if(objectToTexture == null || GameData.numSessions <= 1){
			Destroy(this.gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);

		// Renderers stay off until both downloads succeed.
		foreach(Renderer renderer in GetComponentsInChildren<Renderer>()){
			renderer.enabled = false;
		}

		StartCoroutine(FetchInfo());
	}

	IEnumerator FetchInfo(){

		// Only iOS gets its own link; every other platform uses the Android one.
		string destUrl = Application.platform == RuntimePlatform.IPhonePlayer ? destinationQueryUrl_ios : destinationQueryUrl_and;

		WWW wwwTexture = new WWW(textureQueryUrl);
		yield return wwwTexture;

		if(wwwTexture.error == null || wwwTexture.error == string.Empty)
		{
			Texture2D texture = wwwTexture.texture;
			if(texture != null){
				objectToTexture.GetComponent<Renderer>().material.mainTexture = texture;
				WWW wwwDestination = new WWW(destUrl);
				yield return wwwDestination;
				if(wwwDestination.error == null || wwwDestination.error == string.Empty)
				{
					// An empty response is treated like a failed request and falls through to the
					// Destroy below.
					if(wwwDestination.text != string.Empty){
						destinationUrl = wwwDestination.text;
						if(GameData.promoLink != destinationUrl){
							GameData.promoLink = destinationUrl;
							GameData.promoPressed = 0;
						}else if(GameData.promoPressed == 1){
							Destroy(this.gameObject);
							yield return true;
						}

						foreach(Renderer renderer in GetComponentsInChildren<Renderer>()){
							renderer.enabled = true;
						}
						yield break;
					}
				}
				Destroy(this.gameObject);
				yield break;
			}
		}

		Destroy(this.gameObject);
		yield break;

	}

	public void OnClick()
	{
		// Clicks made before a link has arrived do nothing.
		if(destinationUrl == string.Empty){
			return;
		}

		Application.OpenURL(destinationUrl);
		GameData.promoPressed = 1;

		Destroy(this.gameObject);
	}

	public void OnKill()
	{
		Destroy(this.gameObject);
	}
}
