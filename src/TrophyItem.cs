using UnityEngine;

public class TrophyItem : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	
	/// <summary>
	/// Data-only component; the fields below are read elsewhere.
	/// </summary>
	public bool isCharacter;
	public CharacterType characterType;
	public UpgradeItemType itemType;
	public string trophyName;
	public string thingName;
}
