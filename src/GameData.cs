/*
 * Holds the player's saved progress as static state on one object kept alive with
 * DontDestroyOnLoad: coins, XP, scores, weapon and character trophy counts, kill counters and
 * settings flags. Awake builds the XP cost table and the character unlock levels. Start then loads
 * saved values from PlayerPrefs, once per process. The getters that derive a level read those
 * tables, so Awake must run before they are called. A level comes from walking cumulative XP
 * thresholds, and a character counts as unlocked by its stored count or by that level. Save copies
 * every field into PlayerPrefs and flushes it; this class calls it on a new top score, on a
 * character unlock, and on app pause and quit.
 */
using UnityEngine;
using System;

public class GameData : MonoBehaviour
{
	// Number of trophies required to get each character
	private const int pistolTrophiesNeeded = 5;
	private const int m16TrophiesNeeded = 8;
	private const int shotgunTrophiesNeeded = 10;
	private const int laserTrophiesNeeded = 14;
	private const int rocketTrophiesNeeded = 20;
	private const int lightningTrophiesNeeded = 16;
	private const int grannyTrophiesNeeded = 4;
	private const int hazmatTrophiesNeeded = 6;
	private const int firemanTrophiesNeeded = 6;
	private const int indyTrophiesNeeded = 8;
	private const int mountieTrophiesNeeded = 8;
	private const int wizTrophiesNeeded = 10;
	private const int pizzaTrophiesNeeded = 10;

	/// <summary>
	/// Read from PlayerPrefs, or set to a new GUID string when none is stored; a new ID reaches
	/// PlayerPrefs only when Save next runs.
	/// </summary>
	public static string userID;	// for analytics

	public static GameState gameState;

	public static string promoLink;
	/// <summary>
	/// Entry i is the XP cost of going from level i to level i+1. There are 58 entries, from 50 to
	/// 2900 in steps of 50, so the top level takes 50*(1+...+58) = 85550 XP in total. Null until
	/// Awake runs.
	/// </summary>
	private static int[] levelUpValues;
	/// <summary>
	/// Indexed by (int)CharacterType, holding the XP level at which each character counts as
	/// unlocked; null until Awake runs.
	/// </summary>
	private static int[] characterUnlockLevels;
	
	public static int playerHealth;	// TEMP, dont save
	
	// how many kills are needed to get an achievement
	private const int badgerKillsAchievementGoal = 100;
	private const int hulkKillsAchievementGoal = 100;
	private const int patriotKillsAchievementGoal = 100;

	public static Platform platform;

	// minimum requirements for high quality mode
	private const int minimumGraphicsMemory = 213;	// 213MB
	/// <summary>
	/// Compared with SystemInfo sizes, which Unity reports in megabytes; SetDefaultQualityMode
	/// needs both limits met to choose high quality.
	/// </summary>
	private const int minimumSystemMemory = 2048;	// 2GB

	void Awake()
	{
		Application.targetFrameRate = 60;
		// Keeps this object, and with it the pause and quit save hooks, alive across scene loads.
		DontDestroyOnLoad(gameObject);
		
		platform = Platform.GOOGLE;

		//////   Setup how much xp to lvl up how many times
		levelUpValues = new int[] {50,100,150,200,250,300,350,400,450,500,550,600,650,700,750,800,850,900,950,1000,
									1050,1100,1150,1200,1250,1300,1350,1400,1450,1500,1550,1600,1650,1700,1750,1800,1850,1900,1950,
									2000,2050,2100,2150,2200,2250,2300,2350,2400,2450,2500,2550,2600,2650,2700,2750,2800,2850,2900};
		// each char will unlock at a specific level
		characterUnlockLevels = new int[(int)CharacterType.COUNT];
		// because hawk i calculated a different way is always unlocked basically
		characterUnlockLevels[(int)CharacterType.HAWK] = 0;
		// Any CharacterType not set here keeps the array default of 0 and so counts as unlocked
		// from level 0. From SHADOW on, the levels step by five, and ROOT at 58 needs the top
		// level, which GetPlayerXPLevel returns only once xp reaches 85550.
		characterUnlockLevels[(int)CharacterType.BLUR] = 1;
		characterUnlockLevels[(int)CharacterType.CYCLONE] = 4;
		characterUnlockLevels[(int)CharacterType.SHADOW] = 8;
		characterUnlockLevels[(int)CharacterType.METALMAN] = 13;
		characterUnlockLevels[(int)CharacterType.PATRIOT] = 18;
		characterUnlockLevels[(int)CharacterType.BADGER] = 23;
		characterUnlockLevels[(int)CharacterType.THOR] = 28;
		characterUnlockLevels[(int)CharacterType.HULK] = 33;
		characterUnlockLevels[(int)CharacterType.STARK] = 38;
		// The highest level GetPlayerXPLevel can return is 58, so SUPER stays locked until its
		// characters slot is raised above 0.
		characterUnlockLevels[(int)CharacterType.SUPER] = 999999999;	// unlocked via in app purohase only
		characterUnlockLevels[(int)CharacterType.SPIDEY] = 43;
		characterUnlockLevels[(int)CharacterType.WATERBOY] = 48;
		characterUnlockLevels[(int)CharacterType.GREATGAL] = 53;
		characterUnlockLevels[(int)CharacterType.ROOT] = 58;
	}

	void Start()
	{
		// The fields are static, so a later GameData instance would otherwise reload over live
		// values and count an extra session.
		if (!beenStarted)
		{
			beenStarted = true;
			// Set before loading, so a stored value for HAWK replaces it when one exists.
			characters[(int)CharacterType.HAWK] = 1; // the first char (hawk) is always unlocked
			LoadGameData();
			// Counted after loading, so it adds to the stored total; it is written back on the
			// next Save.
			numSessions++;
		}
	}
	
	public static int GetScore()
	{
		return currentScore;
	}
	
	public static void SetScore(int score)
	{
		currentScore = score;
	}

	public static int GetTopScore()
	{
		return topScore;
	}
		
	/// <summary>
	/// Only a strictly higher score replaces topScore, and equal or lower scores return false. A
	/// new best is saved and posted at once through GameServiceManager.Instance, which must already
	/// exist.
	/// </summary>
	public static bool SubmitScore(int score)
	{
		if (score > topScore)
		{
			topScore = score;
			Save();
			GameServiceManager.Instance.PostTopScore(topScore);
			return true;
		}
		else
		{
			return false;
		}
	}
	
	public static bool IsTutorialDone()
	{
		return tutorialDone == 1;
	}
	public static void SetTutorialDone()
	{
		tutorialDone = 1;
	}
		
	/// <summary>
	/// True if the stored count is above 0 or the XP level has reached the unlock level. Example:
	/// xp 120 gives level 1, so BLUR (1) is unlocked but CYCLONE (4) is not, unless its count is
	/// positive.
	/// </summary>
	public static bool IsCharacterUnlocked(CharacterType type)
	{
		// character already unlocked
		if (characters[(int)type] > 0)
			return true;
		// character not unlocked, check if player level is high enough to unlock character
		// character unlock levels determined by the setup in the Awake() function, above ---
		return GetPlayerXPLevel() >= characterUnlockLevels[(int)type];
	}

	// checks if a new character has become available this level, so we can alert the player/show an effect
	public static void CheckIfNewCharacterUnlocked()
	{
		// loop through each level, if we're at that level and it isn't unlocked yet, flag a new character
		for (int i = 0; i < characterUnlockLevels.Length; i++)
		{
			// character unlock at this levelee
			if (GetPlayerXPLevel() == characterUnlockLevels[i])
			{
				// character previously not unlocked, we got a new one!
				if (characters[i] == 0)
				{
					// A character is flagged only when its unlock level equals the current level
					// exactly, so a level passed without calling this is never flagged later.
					// Example: at level 4 with characters[CYCLONE] at 0, the flag becomes 1. The
					// flag is not cleared or saved here.
					newCharacterAvailable = 1;
					// Stops at the first match, since one flag covers any number of new
					// characters.
					break;
				}
			}
		}
	}
	
	public static int GetCharacterUnlockLevel(CharacterType type)
	{
		return characterUnlockLevels[(int)type];
	}
	
	// return an integer for number of characters unlocked
	public static int GetNumCharactersUnlocked()
	{
		// Goes through IsCharacterUnlocked, so characters unlocked by level are counted even when
		// their stored count is 0.
		var count = 0;
		for (var i = CharacterType.HAWK; i < CharacterType.COUNT; i++)
		{
			if (IsCharacterUnlocked(i))
				count++;
		}
		return count;
	}
	
	public static void UnlockCharacter(CharacterType type)
	{
		// Increments rather than sets, so the same slot is the trophy count returned by
		// GetCharacterTrophiesCollected; any value above 0 counts as unlocked. Saves immediately.
		characters[(int)type] = characters[(int)type] + 1;
		Save();
	}
	
	public static int GetCharacterTrophiesCollected(CharacterType type)
	{
		return characters[(int)type];
	}	
	
	public static int GetCharacterTrophiesNeeded(CharacterType type)
	{
		// Returns -1 for every character type.
		return -1;
	}	
	
	public static int GetPickupLevel(UpgradeItemType type)
	{
		// For the six weapon types the stored value is a trophy count, mapped to 1 only when it
		// equals that weapon's target: a pistol count of 5 gives 1, and 4 gives 0. Any other
		// upgrade type falls through and returns its stored level.
		switch (type)
		{
			case UpgradeItemType.PISTOL:
				if (itemLevel[(int)type] == pistolTrophiesNeeded)	// Having a pistol trophy is counted as a "level 1" unlock
					return 1;
				return 0;
			// and so on for the below
			case UpgradeItemType.M16:
				if (itemLevel[(int)type] == m16TrophiesNeeded)
					return 1;
				return 0;
			case UpgradeItemType.SHOTGUN:
				if (itemLevel[(int)type] == shotgunTrophiesNeeded)
					return 1;
				return 0;
			case UpgradeItemType.LASER:
				if (itemLevel[(int)type] == laserTrophiesNeeded)
					return 1;
				return 0;
			case UpgradeItemType.ROCKET:
				if (itemLevel[(int)type] == rocketTrophiesNeeded)
					return 1;
				return 0;
			case UpgradeItemType.LIGHTNING:
				if (itemLevel[(int)type] == lightningTrophiesNeeded)
					return 1;
				return 0;
		}
		// Upgrade types outside the switch, such as MAGNET, store a plain level here.
		return itemLevel[(int)type];
	}
		
	public static int GetWeaponTrophiesCollected(UpgradeItemType type)
	{
		return itemLevel[(int)type];
	}
	
	public static int GetWeaponTrophiesNeeded(UpgradeItemType type)
	{
		if (type == UpgradeItemType.PISTOL)
		{
			return pistolTrophiesNeeded;
		}
		if (type == UpgradeItemType.M16)
		{
			return m16TrophiesNeeded;
		}
		if (type == UpgradeItemType.SHOTGUN)
		{
			return shotgunTrophiesNeeded;
		}
		if (type == UpgradeItemType.LASER)
		{
			return laserTrophiesNeeded;
		}
		if (type == UpgradeItemType.ROCKET)
		{
			return rocketTrophiesNeeded;
		}
		if (type == UpgradeItemType.LIGHTNING)
		{
			return lightningTrophiesNeeded;
		}
		// Any other upgrade type logs and returns -1, so callers get a negative target for
		// non-weapons.
		Debug.Log("WIZZZZ: Wrong type for this funciton");
		return -1;
	}
	
	public static bool IsDoneCollectingWeaponTrophy(UpgradeItemType type)
	{
		// Uses >=, so counts above the target still count as done; non-weapon types log and return
		// false.
		switch (type)
		{
			case UpgradeItemType.PISTOL:
				return itemLevel[(int)type] >= pistolTrophiesNeeded;
			case UpgradeItemType.M16:
				return itemLevel[(int)type] >= m16TrophiesNeeded;
			case UpgradeItemType.SHOTGUN:
				return itemLevel[(int)type] >= shotgunTrophiesNeeded;
			case UpgradeItemType.LASER:
				return itemLevel[(int)type] >= laserTrophiesNeeded;
			case UpgradeItemType.ROCKET:
				return itemLevel[(int)type] >= rocketTrophiesNeeded;
			case UpgradeItemType.LIGHTNING:
				return itemLevel[(int)type] >= lightningTrophiesNeeded;
			default:
				Debug.Log("WIZZZZ: Wrong type for this funciton");
				return false;
		}
	}
	
	public static void IncreasePickupLevel(UpgradeItemType type)
	{
		// Adds one with no upper limit and does not save; the value persists on the next Save.
		itemLevel[(int)type] = itemLevel[(int)type] + 1;
	}
	
	public static int GetNumCoins()
	{
		return numCoins;
	}
	
	public static void AddCoins(int num)
	{
		// Changes only memory; the total reaches PlayerPrefs on the next Save.
		numCoins += num;
	}
	
	public static void AddXP(int num)
	{
		// The level is derived from xp on demand, so nothing here checks for a level-up or a new
		// character.
		xp += num;
	}
	
	// overall player level, used to set the player rank (Petty Criminal, etc), 
	// AND SUCH to determine weapons
	public static int GetPlayerXPLevel()
	{
		// Returns the first index whose cumulative cost exceeds xp. Example: xp 120 sums 50 (not
		// above 120), then 150 (above), giving level 1. xp 0 gives level 0, and 85550 or more
		// gives 58.
		int xpCheck = 0;
		for (int i = 0; i < levelUpValues.Length; i++)
		{
			xpCheck += levelUpValues[i];
			if (xpCheck > xp)
			{
				return i;
			}
		}
		return levelUpValues.Length;
	}
	
	// how much xp the current level takes in total
	public static int GetXPNeeded()
	{
		// Returns the cost of the level in progress, not the cumulative total: xp 120 returns 100.
		// At the top level no threshold exceeds xp, so it logs and returns 0.
		int xpCheck = 0;
		for (int i = 0; i < levelUpValues.Length; i++)
		{
			xpCheck += levelUpValues[i];
			if (xpCheck > xp)
			{
				return levelUpValues[i];
			}
		}
		Debug.Log("WIZARD: GetXPNeeded Error");
		return 0;
	}
	
	// how much more xp to the next level
	public static int GetXPRemaining()
	{
		// Cumulative threshold minus xp: xp 120 gives 150 - 120 = 30. It also logs and returns 0
		// at the top level.
		int xpCheck = 0;
		for (int i = 0; i < levelUpValues.Length; i++)
		{
			xpCheck += levelUpValues[i];
			if (xpCheck > xp)
			{
				return xpCheck - xp;
			}
		}
		Debug.Log("WIZARD: GetXPRemaining Error");
		return 0;
	}
	
	private static void LoadGameData()
	{
		// Keys are built from enum names through ToString, for example "pu" + type + "Level", so
		// renaming an UpgradeItemType or CharacterType member strands its saved value. A missing
		// key leaves the field's default.
		for (UpgradeItemType type = UpgradeItemType.MAGNET; type < UpgradeItemType.COUNT; type++)
		{
			if (PlayerPrefs.HasKey("pu" + type + "Level"))
			{
				itemLevel[(int)type] = PlayerPrefs.GetInt("pu" + type + "Level");
			}
		}
		for (var i = CharacterType.HAWK; i < CharacterType.COUNT; i++)
		{
			if (PlayerPrefs.HasKey("character" + i))
			{
				characters[(int)i] = PlayerPrefs.GetInt("character" + i);
			}
		}
		if (PlayerPrefs.HasKey("curCharacter"))
		{
			curCharacter = PlayerPrefs.GetInt("curCharacter");
		}
		if (PlayerPrefs.HasKey("numCoins"))
		{
			numCoins = PlayerPrefs.GetInt("numCoins");
		}
		if (PlayerPrefs.HasKey("firstCrateDone"))
		{
			firstCrateDone = PlayerPrefs.GetInt("firstCrateDone");
		}
		if (PlayerPrefs.HasKey("tutorialDone"))
		{
			tutorialDone = PlayerPrefs.GetInt("tutorialDone");
		}
		if (PlayerPrefs.HasKey("topScore"))
		{
			topScore = PlayerPrefs.GetInt("topScore");
		}
		if (PlayerPrefs.HasKey("hasDoneTutorial"))
		{
			hasDoneTutorial = PlayerPrefs.GetInt("hasDoneTutorial");
		}
		if (PlayerPrefs.HasKey("numSessions"))
		{
			numSessions = PlayerPrefs.GetInt("numSessions");
		}
		// The default-argument form resets runCount to 0 when the key is absent, where the HasKey
		// checks leave the current value.
		runCount = PlayerPrefs.GetInt("runCount", 0);
		if (PlayerPrefs.HasKey("tappedRateUs"))
		{
			tappedRateUs = PlayerPrefs.GetInt("tappedRateUs");
		}
		if (PlayerPrefs.HasKey("tappedLikeUs"))
		{
			tappedLikeUs = PlayerPrefs.GetInt("tappedLikeUs");
		}
		if (PlayerPrefs.HasKey("tappedTweetUs"))
		{
			tappedTweetUs = PlayerPrefs.GetInt("tappedTweetUs");
		}
		if (PlayerPrefs.HasKey("numLootBoxesOpened"))
		{
			numLootBoxesOpened = PlayerPrefs.GetInt("numLootBoxesOpened");
		}
		if (PlayerPrefs.HasKey("soundOff"))
		{
			soundOff = PlayerPrefs.GetInt("soundOff");
		}

		if (PlayerPrefs.HasKey("lowQualityMode"))
		{
			lowQualityMode = PlayerPrefs.GetInt("lowQualityMode");
		}
		else
		{
			// Quality comes from the hardware only when no choice is stored, such as on first
			// launch; after that the saved value wins.
			SetDefaultQualityMode();
		}

		if (PlayerPrefs.HasKey("hawkKills"))
		{
			hawkKills = PlayerPrefs.GetInt("hawkKills");
		}
		if (PlayerPrefs.HasKey("badgerKills"))
		{
			badgerKills = PlayerPrefs.GetInt("badgerKills");
		}
		if (PlayerPrefs.HasKey("metalManKills"))
		{
			metalManKills = PlayerPrefs.GetInt("metalManKills");
		}
		if (PlayerPrefs.HasKey("cycloneKills"))
		{
			cycloneKills = PlayerPrefs.GetInt("cycloneKills");
		}
		if (PlayerPrefs.HasKey("blurKills"))
		{
			blurKills = PlayerPrefs.GetInt("blurKills");
		}
		if (PlayerPrefs.HasKey("shadowKills"))
		{
			shadowKills = PlayerPrefs.GetInt("shadowKills");
		}
		if (PlayerPrefs.HasKey("thorKills"))
		{
			thorKills = PlayerPrefs.GetInt("thorKills");
		}
		if (PlayerPrefs.HasKey("hulkKills"))
		{
			hulkKills = PlayerPrefs.GetInt("hulkKills");
		}
		if (PlayerPrefs.HasKey("patriotKills"))
		{
			patriotKills = PlayerPrefs.GetInt("patriotKills");
		}
		if (PlayerPrefs.HasKey("starkKills"))
		{
			starkKills = PlayerPrefs.GetInt("starkKills");
		}
		if (PlayerPrefs.HasKey("spideyKills"))
		{
			spideyKills = PlayerPrefs.GetInt("spideyKills");
		}
		if (PlayerPrefs.HasKey("waterboyKills"))
		{
			waterboyKills = PlayerPrefs.GetInt("waterboyKills");
		}
		if (PlayerPrefs.HasKey("greatgalKills"))
		{
			greatgalKills = PlayerPrefs.GetInt("greatgalKills");
		}
		if (PlayerPrefs.HasKey("rootKills"))
		{
			rootKills = PlayerPrefs.GetInt("rootKills");
		}
		if (!PlayerPrefs.HasKey("userID"))
		{
			userID = Guid.NewGuid().ToString();
		}
		else
		{
			userID = PlayerPrefs.GetString("userID");
		}
		if (PlayerPrefs.HasKey("xpLevel"))
		{
			// The xpLevel key holds raw accumulated xp, not a level.
			xp = PlayerPrefs.GetInt("xpLevel");
		}
		if (PlayerPrefs.HasKey("newCharacterAvailable"))
		{
			newCharacterAvailable = PlayerPrefs.GetInt("newCharacterAvailable");
		}
		if (PlayerPrefs.HasKey("promoPressed"))
		{
			promoPressed = PlayerPrefs.GetInt("promoPressed");
		}
		if (PlayerPrefs.HasKey("promoLink"))
		{
			promoLink = PlayerPrefs.GetString("promoLink");
		}

	}
	
	private static void SaveGameData()
	{
		// Writes every upgrade and character slot, zeros included, so all these keys exist after
		// the first Save.
		for (UpgradeItemType type = UpgradeItemType.MAGNET; type < UpgradeItemType.COUNT; type++)
		{
			PlayerPrefs.SetInt("pu" + type + "Level", itemLevel[(int)type]);
		}
		for (var i = CharacterType.HAWK; i < CharacterType.COUNT; i++)
		{
			PlayerPrefs.SetInt("character" + i, characters[(int)i]);
		}
		PlayerPrefs.SetInt("curCharacter", curCharacter);
		PlayerPrefs.SetInt("numCoins", numCoins);
		PlayerPrefs.SetInt("firstCrateDone", firstCrateDone);
		PlayerPrefs.SetInt("tutorialDone", tutorialDone);
		PlayerPrefs.SetInt("topScore", topScore);
		PlayerPrefs.SetInt("hasDoneTutorial", hasDoneTutorial);
		PlayerPrefs.SetInt("numSessions", numSessions);
		PlayerPrefs.SetInt("runCount", runCount);
		PlayerPrefs.SetInt("tappedRateUs", tappedRateUs);
		PlayerPrefs.SetInt("tappedLikeUs", tappedLikeUs);
		PlayerPrefs.SetInt("tappedTweetUs", tappedTweetUs);
		PlayerPrefs.SetInt("numLootBoxesOpened", numLootBoxesOpened);
		PlayerPrefs.SetInt("soundOff", soundOff);
		PlayerPrefs.SetInt("lowQualityMode", lowQualityMode);
		PlayerPrefs.SetInt("hawkKills", hawkKills);
		PlayerPrefs.SetInt("badgerKills", badgerKills);
		PlayerPrefs.SetInt("metalManKills", metalManKills);
		PlayerPrefs.SetInt("patriotKills", patriotKills);
		PlayerPrefs.SetInt("blurKills", blurKills);
		PlayerPrefs.SetInt("cycloneKills", cycloneKills);
		PlayerPrefs.SetInt("shadowKills", shadowKills);
		PlayerPrefs.SetInt("thorKills", thorKills);
		PlayerPrefs.SetInt("hulkKills", hulkKills);
		PlayerPrefs.SetInt("starkKills", starkKills);
		PlayerPrefs.SetInt("spideyKills", spideyKills);
		PlayerPrefs.SetInt("waterboyKills", waterboyKills);
		PlayerPrefs.SetInt("greatgalKills", greatgalKills);
		PlayerPrefs.SetInt("rootKills", rootKills);
		PlayerPrefs.SetString("userID", userID);
		PlayerPrefs.SetInt("xpLevel", xp);
		PlayerPrefs.SetInt("newCharacterAvailable", newCharacterAvailable);
		PlayerPrefs.SetInt("promoPressed", promoPressed);
		PlayerPrefs.SetString("promoLink", promoLink);
	}
	
	public static void IncrementKills()
	{
		// Credits the kill to curCharacter; types without a case are ignored. Achievements fire on
		// equality with the goal, so each is reported once, on exactly the 100th kill for that
		// character.
		switch ((CharacterType)curCharacter)
		{
			case CharacterType.BADGER:
				badgerKills++;
				if (badgerKills == badgerKillsAchievementGoal)
				{
					GameServiceManager.Instance.UnlockAchievement(AchievementType.BERSERKER);
				}
				break;
			case CharacterType.BLUR:
				blurKills++;
				break;
			case CharacterType.CYCLONE:
				cycloneKills++;
				break;
			case CharacterType.HAWK:
				hawkKills++;
				break;
			case CharacterType.HULK:
				hulkKills++;
				if (hulkKills == hulkKillsAchievementGoal)
				{
					GameServiceManager.Instance.UnlockAchievement(AchievementType.SMASH);
				}
				break;
			case CharacterType.SUPER:
				superKills++;
				break;
			case CharacterType.METALMAN:
				metalManKills++;
				break;
			case CharacterType.PATRIOT:
				patriotKills++;
				if (patriotKills == patriotKillsAchievementGoal)
				{
					GameServiceManager.Instance.UnlockAchievement(AchievementType.SHIELD);
				}
				break;
			case CharacterType.SHADOW:
				shadowKills++;
				break;
			case CharacterType.THOR:
				thorKills++;
				break;
			case CharacterType.STARK:
				starkKills++;
				break;
			case CharacterType.SPIDEY:
				spideyKills++;
				break;
			case CharacterType.WATERBOY:
				waterboyKills++;
				break;
			case CharacterType.GREATGAL:
				greatgalKills++;
				break;
			case CharacterType.ROOT:
				rootKills++;
				break;
		}
	}
	
	// Called when the app closes
	void OnApplicationQuit()
	{
		// Saves with no beenStarted check.
		Save();
	}
	
	// Called when the app is minimized
	void OnApplicationPause(bool isPaused)
	{
		// Skipping the save before Start has loaded keeps the in-memory defaults from overwriting
		// stored progress.
		if (isPaused && beenStarted)
		{
			Save();
		}
	}

	private static void SetDefaultQualityMode()
	{
		int graphicsMemoryInMB = SystemInfo.graphicsMemorySize;
		int systemMemoryInMB = SystemInfo.systemMemorySize;

		// Both limits must be met for high quality. Example: 1024 MB of video memory and 1536 MB
		// of RAM gives low quality, because RAM is under 2048.
		if (graphicsMemoryInMB >= minimumGraphicsMemory && systemMemoryInMB >= minimumSystemMemory)
		{
			lowQualityMode = 0;
		}
		else
		{
			lowQualityMode = 1;
		}

		Debug.Log("Default graphics quality set to " + ((lowQualityMode == 0) ? "high" : "low") + " for Android device");
	}

	public static void Save()
	{
		// Copies all fields into PlayerPrefs; PlayerPrefs.Save then writes them to storage.
		SaveGameData();
		PlayerPrefs.Save();        // on android, playerprefs only writes to disc when you app loses focus (which should be when we save).
	}
	
	private static int numCoins = 0;
	/// <summary>
	/// Indexed by (int)UpgradeItemType up to COUNT in the load and save loops, so an enum value of
	/// 10 or more throws IndexOutOfRangeException there.
	/// </summary>
	private static int[] itemLevel = new int[10]; // if you add upgradable items, increase the size of this array
	/// <summary>
	/// Per-character count: above 0 means unlocked, and the same number is the character's trophy
	/// count.
	/// </summary>
	private static int[] characters = new int[(int)CharacterType.COUNT];
	/// <summary>
	/// Cast to CharacterType in IncrementKills to pick the kill counter.
	/// </summary>
	public static int curCharacter = 0;
	public static int firstCrateDone = 0;
	private static int tutorialDone = 0;
	private static int topScore = 0;
	private static int currentScore = 0;
	public static int hasDoneTutorial = 0;
	public static int numSessions = 0;
	public static int runCount = 0;	// every run in game
	public static int tappedRateUs = 0;
	public static int tappedLikeUs = 0;
	public static int tappedTweetUs = 0;
	public static int numLootBoxesOpened = 0;
	public static int soundOff = 0;
	/// <summary>
	/// 0 means high quality and 1 means low, taken from the saved value or from
	/// SetDefaultQualityMode.
	/// </summary>
	public static int lowQualityMode = 0;
	
	// character specific kill counters
	private static int hawkKills = 0;
	private static int badgerKills = 0;
	private static int metalManKills = 0;
	private static int patriotKills = 0;
	private static int cycloneKills = 0;
	private static int blurKills = 0;
	private static int shadowKills = 0;
	private static int thorKills = 0;
	private static int hulkKills = 0;
	private static int starkKills = 0; // ironman
	private static int superKills = 0;
	private static int spideyKills = 0;
	private static int waterboyKills = 0;
	private static int greatgalKills = 0;
	private static int rootKills = 0;
	/// <summary>
	/// Total XP earned; levels are derived from it through levelUpValues.
	/// </summary>
	private static int xp = 0;
	/// <summary>
	/// Set once by the first Start; it guards the one-time load and the pause save.
	/// </summary>
	private static bool beenStarted = false;
	/// <summary>
	/// Set to 1 by CheckIfNewCharacterUnlocked and persisted by Save; nothing in this class resets
	/// it.
	/// </summary>
	public static int newCharacterAvailable = 0;
	public static int promoPressed = 0;
}
