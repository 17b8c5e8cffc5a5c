/*
 * Downloads a text file from the configured address once at startup, parses it as an integer, and
 * passes it to recievingObj's SetAdPlatform handler; download errors are logged instead.
 */
using UnityEngine;
using System.Collections;
public class WizWebsite:MonoBehaviour {
    public string url;
    
    public GameObject recievingObj;
    
    public WizWebsite() {
        this.url = "http://garsarel.ca/adConfig_TCD.txt";
    }
    
    public virtual IEnumerator Start() {
        WWW www = new WWW(url);
        yield return www;
        if (!string.IsNullOrEmpty(www.error)) {
            Debug.Log("ADCONFIG: " + www.error);
            yield break;
        }
        string txt = www.text;
        // The downloaded text must be a plain integer, or int.Parse throws.
        recievingObj.SendMessage("SetAdPlatform", int.Parse(txt));
    }
}
