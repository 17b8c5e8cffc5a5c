/*
 * Checks services and small behaviours in the shared World.Scene: leaderboards and achievements
 * recorded by LeaderboardManager and Social, purchases that succeed only while
 * UnityPurchasing.PayForTests(true) is set, ad config and promo content read from local files,
 * screenshots, gamepad help, HUD hearts and powerup panels, camera limits, scene effects and
 * weighted random choice. Time moves forward through HostLoop.StepFrame and World.Run, and
 * World.Log returns what an action printed. State is shared across tests, so most tests put back
 * what they change.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppAdvisory.social;
using EasyMobile;
using InControl;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ServicesTests
{
	[Fact]
	public void GameServicesShowScreensPostScoresReportKnownAchievementsAndCountKills()
	{
		GameServiceManager services = World.Scene.services;
		Assert.True(LeaderboardManager.initialized);
		services.ShowTopScores();
		Assert.Equal("leaderboard", LeaderboardManager.screensShown.Last());
		services.ShowAchievements();
		Assert.Equal("achievements", LeaderboardManager.screensShown.Last());
		services.PostTopScore(77);
		Assert.Equal(77, LeaderboardManager.reportedScores.Last());

		Social.reported.Clear();
		foreach (AchievementType a in new[] { AchievementType.SIDEKICK, AchievementType.HERO, AchievementType.BERSERKER, AchievementType.SMASH, AchievementType.SHIELD })
			services.UnlockAchievement(a);
		// 99 matches no achievement and reports nothing, so exactly the five known ids appear, in
		// call order.
		services.UnlockAchievement((AchievementType)99);
		Assert.Equal(new[] { GPGSIds.achievement_sidekick, GPGSIds.achievement_hero, GPGSIds.achievement_berserker, GPGSIds.achievement_smash, GPGSIds.achievement_shield }, Social.reported.Keys);
		Assert.All(Social.reported.Values, v => Assert.Equal(100, v));

		int kills = World.Kills();
		services.RecordKill();
		Assert.Equal(kills + 1, World.Kills());
	}

	[Fact]
	public void TheStoreStartsWithItsProductsAndEveryPurchaseFailsUnpaid()
	{
		Scene scene = World.Scene;
		Assert.Equal("$2.99", scene.specialOfferPrice.text);
		Assert.Equal("$0.99", scene.purchaser.GetProductPrice("ch_noads"));
		// A product with no loaded price returns an empty string.
		Assert.Equal("", scene.purchaser.GetProductPrice("ch_root"));
		int stark = GameData.GetCharacterTrophiesCollected(CharacterType.STARK);
		string log = World.Log(() =>
		{
			scene.purchaser.BuyNoAds();
			scene.purchaser.BuySpecialOffer();
			scene.purchaser.BuyProduct("ch_stark_1");
			scene.purchaser.RestorePurchases();
		});
		// The three buys fail and the restore logs that it is unsupported. The checks after this
		// one show nothing was granted: trophies, the noAds flag and the special offer stay as
		// they were.
		Assert.Equal(3, Regex(log, "OnPurchaseFailed"));
		Assert.Contains("RestorePurchases FAIL. Not supported on this platform", log);
		Assert.Equal(stark, GameData.GetCharacterTrophiesCollected(CharacterType.STARK));
		Assert.Equal(0, PlayerPrefs.GetInt("noAds"));
		Assert.True(scene.specialOffer.activeSelf);
	}

	/// <summary>
	/// The method is itself named Regex, so the class must be written out in full here.
	/// </summary>
	static int Regex(string text, string pattern) { return System.Text.RegularExpressions.Regex.Matches(text, pattern).Count; }

	[Theory]
	[InlineData("ch_badger_1", CharacterType.BADGER)]
	[InlineData("ch_metal_1", CharacterType.METALMAN)]
	[InlineData("ch_patriot_1", CharacterType.PATRIOT)]
	[InlineData("ch_cyclone_1", CharacterType.CYCLONE)]
	[InlineData("ch_blur_1", CharacterType.BLUR)]
	[InlineData("ch_shadow_1", CharacterType.SHADOW)]
	[InlineData("ch_thor_1", CharacterType.THOR)]
	[InlineData("ch_behemoth_1", CharacterType.HULK)]
	[InlineData("ch_superguy_1", CharacterType.SUPER)]
	[InlineData("ch_stark_1", CharacterType.STARK)]
	[InlineData("ch_spidey", CharacterType.SPIDEY)]
	[InlineData("ch_waterboy", CharacterType.WATERBOY)]
	[InlineData("ch_greatgal", CharacterType.GREATGAL)]
	[InlineData("ch_root", CharacterType.ROOT)]
	[InlineData("ch_noads", CharacterType.COUNT)]
	[InlineData("ch_stark_plus_noads", CharacterType.STARK)]
	public void APaidPurchaseUnlocksItsProductAndSaysSo(string product, CharacterType character)
	{
		Scene scene = World.Scene;
		// Snapshots trophies for types 0 to 14, so the loop below can require the expected
		// character to gain exactly one and every other type none.
		Dictionary<CharacterType, int> before = Enumerable.Range(0, 15).ToDictionary(i => (CharacterType)i, i => GameData.GetCharacterTrophiesCollected((CharacterType)i));
		AudioSource sound = scene.purchaser.GetComponent<AudioSource>();
		int played = sound.played.Count;
		// Payment is switched off again in finally, because the other store test expects every
		// purchase to fail.
		UnityPurchasing.PayForTests(true);
		string log;
		try { log = World.Log(() => scene.purchaser.BuyProduct(product)); }
		finally { UnityPurchasing.PayForTests(false); }

		foreach (KeyValuePair<CharacterType, int> c in before)
			Assert.Equal(c.Value + (c.Key == character ? 1 : 0), GameData.GetCharacterTrophiesCollected(c.Key));
		Assert.Equal(product.Contains("noads"), PlayerPrefs.GetInt("noAds") == 1);
		// Only the stark-plus-noads product hides the special offer.
		Assert.Equal(product != "ch_stark_plus_noads", scene.specialOffer.activeSelf);
		Assert.Equal(played + 1, sound.played.Count);
		Assert.Contains("ScrollBox3D: purchase succeeded", log);
		// Puts back the flag and the offer so the next case starts from the same state.
		PlayerPrefs.SetInt("noAds", 0);
		scene.specialOffer.SetActive(true);
	}

	[Theory]
	[InlineData("3", "AdController: ad platform 3")]
	[InlineData("three", "FormatException")]
	[InlineData(null, "ADCONFIG: ")]
	public void TheAdConfigSendsANumberedPlatformAndNothingElse(string body, string logged)
	{
		Scene scene = World.Scene;
		string file = Path.Combine(Path.GetTempPath(), "adConfig-" + System.Guid.NewGuid() + ".txt");
		if (body != null) File.WriteAllText(file, body);
		// Starting from 0 shows whether the config changed the platform; a non-number logs
		// FormatException and a missing file logs the ADCONFIG line, both leaving 0.
		scene.ads.adPlatform = 0;
		WizWebsite config = new GameObject("AdConfig").AddComponent<WizWebsite>();
		// A file URI makes WizWebsite read the local temp file, which is not written when body is
		// null.
		config.url = new System.Uri(file).AbsoluteUri;
		config.recievingObj = scene.ads.gameObject;
		StringWriter log = new StringWriter();
		// Console output is sent to a writer so World.Until can keep stepping until the expected
		// text appears.
		World.Log(() => { System.Console.SetOut(log); World.Until(() => log.ToString().Contains(logged)); });
		Assert.Contains(logged, log.ToString());
		Assert.Equal(body == "3" ? 3 : 0, scene.ads.adPlatform);
		Object.Destroy(config.gameObject);
	}

	/// <summary>
	/// Builds a PromoButton with a child icon renderer, points it at local www files and steps
	/// until it either destroys itself or shows the icon. A destroyed button compares equal to
	/// null, which callers check.
	/// </summary>
	static PromoButton Promo()
	{
		GameObject g = new GameObject("Promo");
		PromoButton promo = g.AddComponent<PromoButton>();
		promo.objectToTexture = new GameObject("icon");
		promo.objectToTexture.transform.parent = g.transform;
		promo.objectToTexture.AddComponent<Renderer>().sharedMaterial = new Material("icon");
		promo.textureQueryUrl = Scene.Www("promoIcon.png");
		promo.destinationQueryUrl_and = Scene.Www("promoLink.txt");
		HostLoop.StepFrame();
		World.Until(() => promo == null || promo.objectToTexture.GetComponent<Renderer>().enabled);
		return promo;
	}

	[Fact]
	public void ThePromoButtonShowsANewLinkHidesAPressedOneAndOpensIt()
	{
		Scene scene = World.Scene;
		string link = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "www", "promoLink.txt"));
		int sessions = GameData.numSessions;
		GameData.numSessions = 1;
		// In the first session the button removes itself.
		Assert.True(Promo() == null);

		GameData.numSessions = 2;
		// A different stored link means a new promo, so the button resets pressed to 0 and shows
		// itself.
		GameData.promoLink = "an older link";
		GameData.promoPressed = 1;
		PromoButton promo = Promo();
		Assert.True(promo.GetComponentInChildren<Renderer>().enabled);
		Assert.Equal(1, promo.objectToTexture.GetComponent<Renderer>().material.mainTexture.width);
		Assert.Equal(link, GameData.promoLink);
		Assert.Equal(0, GameData.promoPressed);
		// Clicking opens the link, marks it pressed and destroys the button, so the next one with
		// the same link removes itself.
		promo.OnClick();
		World.Run(0.1f);
		Assert.Equal(link, Application.openedUrls.Last());
		Assert.Equal(1, GameData.promoPressed);
		Assert.True(promo == null);
		Assert.True(Promo() == null);

		GameData.promoPressed = 0;
		promo = Promo();
		// OnKill destroys the button as well.
		promo.OnKill();
		World.Run(0.1f);
		Assert.True(promo == null);
		GameData.numSessions = sessions;
	}

	[Fact]
	public void ScreenshotsRenderTheDeathCameraAndShareTheTopScore()
	{
		Scene scene = World.Scene;
		Camera camera = scene.deathCamera.GetComponent<Camera>();
		int renders = camera.targetTexture.renderCount;
		// Taking the screenshot renders the death camera once into its target texture.
		scene.recording.TakeScreenshot(DeathCamera.Instance);
		Assert.Equal(renders + 1, camera.targetTexture.renderCount);
		scene.recording.ShareScreenshot();
		Assert.Equal(320, MobileNativeShare.lastTexture.width);
		Assert.Contains("I scored " + GameData.GetTopScore() + " ", MobileNativeShare.lastMessage);

		Texture2D shared = MobileNativeShare.lastTexture;
		RenderTexture target = camera.targetTexture;
		// With no target, sharing logs an error and does not replace the last shared texture.
		camera.targetTexture = null;
		Assert.Contains("DeathCamera: target is null!", World.Log(() => scene.recording.ShareScreenshot()));
		Assert.Same(shared, MobileNativeShare.lastTexture);
		camera.targetTexture = target;
	}

	[Fact]
	public void AnyGamepadInputOpensTheBreakdownOnceWhichClosesAfterItsDismissTime()
	{
		Scene scene = World.Scene;
		GameObject breakdown = scene.padBreakdown.gameObject;
		InputManager.ActiveDevice.LeftStick.Press();
		// The breakdown opens only after two frames, and its opening removes padScreen.
		HostLoop.StepFrame();
		HostLoop.StepFrame();
		Assert.True(breakdown.activeSelf);
		Assert.True(scene.padScreen == null);
		InputManager.ActiveDevice.AnyButton.Press();
		World.Run(1);
		Assert.True(breakdown.activeSelf);
		// About 2.1 s after it opened, the dismiss time has passed, so the next input closes it.
		World.Run(1.1f);
		InputManager.ActiveDevice.RightStick.Press();
		HostLoop.StepFrame();
		Assert.False(breakdown.activeSelf);
	}

	[Fact]
	public void TheHeartsShowHealthAndBleedOnChangesToOneToFour()
	{
		HeartScript hearts = World.Scene.hearts;
		World.AloneWith();
		GameData.playerHealth = 3;
		HostLoop.StepFrame();
		GameObject[] all = { hearts.heart1, hearts.heart2, hearts.heart3, hearts.heart4, hearts.heart5 };
		// The blood plays only when health changes to a value from 1 to 4. From 3: 3→2 plays, 2→2
		// does not change, 2→0 is out of range, 0→5 is out of range and 5→4 plays.
		foreach ((int health, bool blood) in new[] { (2, true), (2, false), (0, false), (5, false), (4, true) })
		{
			// Clearing this means each step sees only the animation from its own change.
			hearts.bloodAnim.lastPlayed = null;
			GameData.playerHealth = health;
			HostLoop.StepFrame();
			Assert.Equal(Enumerable.Range(1, 5).Select(i => i <= health), all.Select(h => h.activeSelf));
			Assert.Equal(blood, hearts.bloodAnim.lastPlayed == "blood");
		}
		World.Clear();
	}

	[Fact]
	public void PowerupPanelsOpenStackFillAndCloseTheGap()
	{
		PowerupsGUI gui = World.Scene.powerups;
		// A count of zero keeps the panel closed.
		PowerupsGUI.UpdateGUI(WeaponType.Pistol, 0);
		Assert.False(gui.pistolItem.gameObject.activeSelf);
		PowerupsGUI.UpdateGUI(WeaponType.Pistol, 10);
		PowerupsGUI.UpdateGUI(WeaponType.M16, 5);
		PowerupsGUI.UpdateGUI(PickupType.Shield, 5);
		World.Run(1);
		float pistolY = gui.pistolItem.transform.localPosition.y;
		// Open panels stack 45 units apart in the order they opened.
		Assert.Equal(pistolY - 45, gui.m16Item.transform.localPosition.y);
		Assert.Equal(pistolY - 90, gui.shieldItem.transform.localPosition.y);
		PowerupsGUI.UpdateGUI(WeaponType.Pistol, 5);
		// Dropping from 10 to 5 fills the meter halfway.
		Assert.Equal(0.5f, gui.pistolItem.meterFill.fillAmount);

		PowerupsGUI.UpdateGUI(WeaponType.M16, 0);
		World.Run(1);
		Assert.False(gui.m16Item.gameObject.activeSelf);
		// Closing the M16 panel moves the shield up into its slot.
		Assert.Equal(pistolY - 45, gui.shieldItem.transform.localPosition.y);
		PowerupsGUI.UpdateGUI(WeaponType.Pistol, 0);
		PowerupsGUI.UpdateGUI(PickupType.Shield, 0);
		World.Run(1);
	}

	[Fact]
	public void TheCharacterButtonFlashesWhileANewCharacterWaits()
	{
		ButtonFlashCharacter button = World.Scene.flashButton;
		Image image = button.GetComponent<Image>();
		HashSet<float> blues = new HashSet<float>();
		GameData.newCharacterAvailable = 1;
		// While a new character waits, the blue channel alternates between two values.
		for (int frame = 0; frame < 60; frame++, HostLoop.StepFrame()) blues.Add(image.color.b);
		Assert.Equal(2, blues.Count);
		// Pressing the button clears the flag and holds the colour where it stopped.
		button.CharButtonPressed();
		Color stopped = image.color;
		World.Run(1);
		Assert.Equal(0, GameData.newCharacterAvailable);
		Assert.Equal(stopped, image.color);
	}

	[Fact]
	public void TheCameraKeepsToTheFieldAndNeverScrollsBack()
	{
		Scene scene = World.Scene;
		Transform camera = scene.cameraFollow.transform;
		scene.player.transform.position = new Vector3(9, 0, 997);
		World.Run(3);
		// The player is at x 9, yet the camera stays near x 6 and about 2 ahead in z.
		Assert.InRange(camera.position.x, 5.7f, 6);
		Assert.InRange(camera.position.z, 998.7f, 999.3f);
		// The lower second value does not lower the minimum, so the camera stays near 1105 instead
		// of going back to the player's 997.
		CameraFollow.IncreaseMinZ(1100);
		CameraFollow.IncreaseMinZ(50);
		scene.player.transform.position = new Vector3(0, 0, 997);
		World.Run(3);
		Assert.InRange(camera.position.x, 3, 3.3f);
		Assert.InRange(camera.position.z, 1104.7f, 1105.3f);
	}

	[Fact]
	public void SmallBehavioursBlinkCreakPlayTheirSoundsAndSetTheirEmission()
	{
		Scene scene = World.Scene;
		HashSet<bool> blinks = new HashSet<bool>();
		for (int frame = 0; frame < 90; frame++, HostLoop.StepFrame())
		{
			Renderer bulb = scene.blinker.GetComponentInChildren<Renderer>();
			// The bulb and its light turn on and off together, and both states appear within 90
			// frames.
			Assert.Equal(bulb.enabled, scene.blinker.GetComponentInChildren<Light>().enabled);
			blinks.Add(bulb.enabled);
		}
		Assert.Equal(2, blinks.Count);

		AudioSource creaks = scene.swing.GetComponent<AudioSource>();
		creaks.played.Clear();
		World.Run(1);
		for (int n = 0; n < 3; n++)
		{
			// Each round hits twice and then waits 0.6 s, yet exactly three creaks play in total,
			// so the second hit in a round plays nothing.
			scene.swing.SendMessage("OnCollisionEnter", new Collision());
			scene.swing.SendMessage("OnCollisionEnter", new Collision());
			World.Run(0.6f);
		}
		Assert.Equal(new[] { "creak0", "creak1", "creak2" }, creaks.played.Select(c => c.name).OrderBy(n => n));

		scene.dock.GetComponent<Animation>().Play("dock");
		scene.toxic.GetComponent<Animation>().Play("bubble");
		World.Run(0.5f);
		Assert.Equal(new[] { "rope" }, scene.dock.GetComponent<AudioSource>().played.Select(c => c.name));
		// While its animation runs, the dock plays rope and emits at 20; 0.6 s later emission is
		// back to 0.
		Assert.Equal(20, scene.dock.GetComponentInChildren<ParticleSystem>().emissionRate);
		World.Run(0.6f);
		Assert.Equal(0, scene.dock.GetComponentInChildren<ParticleSystem>().emissionRate);
		Assert.Equal(new[] { "bubble1" }, scene.toxic.GetComponent<AudioSource>().played.Select(c => c.name));
		Assert.Equal(15, scene.toxic.GetComponentInChildren<ParticleSystem>().emissionRate);
	}

	[Fact]
	public void WeightedChoicesComeInProportionToTheirWeights()
	{
		string[] choices = { "a", "b", "c" };
		int[] counts = new int[3];
		// With weights 1, 3 and 0 over 8000 draws, the expected counts are 2000, 6000 and 0, and
		// the first two are checked within 200.
		for (int n = 0; n < 8000; n++) counts[System.Array.IndexOf(choices, Probability.GetWeightedChoice(choices, new[] { 1, 3, 0 }))]++;
		Assert.InRange(counts[0], 1800, 2200);
		Assert.InRange(counts[1], 5800, 6200);
		Assert.Equal(0, counts[2]);
	}
}
