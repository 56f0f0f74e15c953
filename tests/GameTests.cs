/*
 * Plays rounds and menu visits through the Game and Menu scenes, then checks the player, hook,
 * fish, round end, shop, HUD, timer and saved state. Session is used to lower the line and to make
 * fish touch, bite or land on the hook, and Scenes.Press clicks buttons by name. Menu starts the
 * Menu scene, adds gold and fish entries to GameInfo, and opens the shop. Shown reads the shop's
 * two slots back as sprite and cost pairs, so a whole display compares as one string. Statics such
 * as GameInfo.charParam, GameInfo.shop and charConsumables are set directly to force a case.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 11 to 24 of JOBS.md and the example's session, on the scenes the example builds.
/// </summary>
public class GameTests {

	/// <summary>
	/// Runs one frame after loading so the scene's objects have had a frame before the test acts.
	/// </summary>
	static void Start(string scene) {
		Scenes.Start(scene);
		Host.Frame();
	}

	static Fish Fish(string name) {
		// Spawned fish are clones named after their prefab. The null result is what shows that a
		// landed fish has been destroyed.
		GameObject fish = GameObject.Find(name + "(Clone)");
		return fish == null ? null : fish.GetComponent<Fish>();
	}

	static Shop Menu(int gold, params (string sprite, float mass, float value)[] fishes) {
		Start("Menu");
		AchievementsManager.AddGold(gold);
		foreach (var fish in fishes) {
			GameInfo.Instance.Add(fish.sprite, fish.mass, fish.value);
		}
		Scenes.Press("Shop");
		return Object.FindObjectOfType<Shop>();
	}

	static string Shown(Shop shop) {
		// Only slots 0 and 1 exist, and inactive slots are left out, so a shop with one fish left
		// yields a single pair.
		return string.Join(",", new[] { 0, 1 }.Where(i => shop.shopFishes[i].activeSelf).Select(i => shop.shopImages[i].sprite.name + " " + shop.buttonCosts[i].text));
	}

	[Fact]
	public void TouchesSteerTheBoatAndLowerTheLineWithinTheBorders() {
		Start("Game");
		PlayerController player = PlayerController.Instance;
		// A touch at three quarters of the width, lowered by 200, leaves the rope top at -3 and
		// sends the hook below -9. After one frame the boat has steered right to x 6.
		Session.Lower(Screen.width * 0.75f, 200);
		Assert.Equal(-3, player.rope.transform.position.y);
		Assert.True(player.hook.transform.position.y < -9);
		Host.Frame();
		Assert.Equal(6, player.transform.position.x);
		// A touch on the left quarter moves the boat back below x 5. After 100 idle frames the
		// rope has risen above 2.5.
		Session.Lower(Screen.width * 0.25f, 20);
		Assert.True(player.transform.position.x < 5);
		Host.Frames(100);
		Assert.True(player.rope.transform.position.y > 2.5f);
	}

	[Fact]
	public void TheHookTakesFishNoHeavierThanCharParamAndNoShark() {
		Start("Game");
		Session.Lower(Screen.width * 0.75f, 30);
		// LightFish is hooked, but Garbage touched afterwards is not. Only the hooked fish is
		// logged, as a Perch of mass 1 and value 3, and later landings add no second entry.
		Session.Contact("LightFish");
		Assert.True(PlayerController.Instance.hooked);
		Assert.True(Fish("LightFish").hooked);
		Session.Contact("Garbage");
		Assert.False(Fish("Garbage").hooked);
		FishEntry logged = GameInfo.Instance.sList.Single();
		Assert.Equal(("Perch", 1f, 3f), (logged.spriteName, logged.mass, logged.value));
		Session.Catch("LightFish");
		Session.Catch("Garbage");
		Session.Catch("Treasure");
		Assert.Single(GameInfo.Instance.sList);
		Hook hook = PlayerController.Instance.hook.GetComponent<Hook>();
		// HeavyFish is refused at the starting charParam but taken at 10. The shark is still
		// refused at 10.
		Assert.False(hook.Hookable(Fish("HeavyFish").gameObject));
		GameInfo.charParam = 10;
		Assert.True(hook.Hookable(Fish("HeavyFish").gameObject));
		Assert.False(hook.Hookable(Fish("Shark").gameObject));
	}

	[Fact]
	public void AFailedBiteCostsAWormAndAHeartAndTheLastHeartLoses() {
		Start("Game");
		PlayerController player = PlayerController.Instance;
		Session.Lower(Screen.width * 0.75f, 30);
		// The shark plays the eat sound, takes a worm (10 to 9) and a heart, and hides the hook.
		// It also sets its own speed to 6.
		Session.Contact("Shark");
		Assert.Equal("eat", GameManager.Instance.audioSource.played.Last().name);
		Assert.Equal("9", Session.FindText("Worms").text);
		Assert.Equal(new[] { true, true, false }, player.hpImages.Select(h => h.activeSelf));
		Assert.Equal(0, player.hook.GetComponent<SpriteRenderer>().color.a);
		Assert.Equal(6, Fish("Shark").speed);
		// While the hook is hidden, a fresh contact does not hook. After 100 frames the hook is
		// visible again.
		Session.Contact("LightFish");
		Assert.False(player.hooked);
		Host.Frames(100);
		Session.Bite("HeavyFish");
		Assert.Equal(1, player.hook.GetComponent<SpriteRenderer>().color.a);
		// The second failed bite leaves one heart and the round going; the third ends it lost with
		// every heart image off.
		Assert.False(GameMenu.Instance.endPanel.activeSelf);
		Session.Bite("Shark");
		Assert.Equal("You lose!", GameMenu.Instance.endText.text);
		Assert.DoesNotContain(player.hpImages, h => h.activeSelf);
	}

	[Fact]
	public void ALandedCatchIsScoredOnceTheLineIsBackUp() {
		Start("Game");
		Session.Lower(Screen.width * 0.75f, 30);
		Session.Contact("LightFish");
		Host.Frame();
		// A fish only on the hook adds nothing to the boat. Landing adds its mass of 1.
		Assert.Equal(0, PlayerController.Instance.boat.mass);
		Session.Catch("LightFish");
		Assert.Equal(1, PlayerController.Instance.boat.mass);
		Assert.Equal(15 + 10 + 15, AchievementsManager.CurrentXP);
		// One landing counts a point toward each of achievements 1 to 5, uses a worm, and leaves 3
		// fish in the spawner. Landing Garbage next adds no second point to achievement 4.
		Assert.All(new[] { "1", "2", "3", "4", "5" }, id => Assert.Equal(1, AchievementsManager.GetAchievementByID(id).CurrentProgress));
		Assert.Equal("catch", GameManager.Instance.audioSource.played.Last().name);
		Assert.Null(Fish("LightFish"));
		Assert.Equal(9, GameInfo.charConsumables[0]);
		Assert.Equal(3, FishSpawner.Instance.currentFishes);
		Session.Catch("Garbage");
		Assert.Equal(1, AchievementsManager.GetAchievementByID("4").CurrentProgress);
	}

	[Fact]
	public void TheRoundIsWonWhenNoFishAreLeftAndItsButtonOpensTheShop() {
		Start("Game");
		// At charParam 2 all four objects can be taken, one cast each. The round is won after the
		// last, and the end text reports the 6 treasure gold and the 3 hearts left.
		GameInfo.charParam = 2;
		foreach (string fish in new[] { "LightFish", "HeavyFish", "Treasure", "Garbage" }) {
			Assert.False(GameMenu.Instance.endPanel.activeSelf);
			Session.Lower(Screen.width * 0.75f, 30);
			Session.Catch(fish);
		}
		Assert.StartsWith("You win!", GameMenu.Instance.endText.text);
		Assert.EndsWith("treasure 6 gold, hearts 3", GameMenu.Instance.endText.text);
		// The ToMenu button leads to a Menu where the shop panel is already open.
		Assert.True(Scenes.Press("ToMenu"));
		Host.Frame();
		Assert.True(Object.FindObjectOfType<Shop>().shopPanel.activeSelf);
	}

	[Fact]
	public void TheRoundIsLostWhenTheLastWormIsUsed() {
		Start("Game");
		// With a single worm, landing the fish uses it up and the round is lost even though the
		// catch succeeded.
		GameInfo.charConsumables[0] = 1;
		Session.Lower(Screen.width * 0.75f, 30);
		Session.Catch("LightFish");
		Assert.Equal("You lose!", GameMenu.Instance.endText.text);
	}

	[Fact]
	public void TreasureGoldIsCreditedWhenTheRoundIsLeft() {
		Start("Game");
		Session.Lower(Screen.width * 0.75f, 30);
		Session.Catch("Treasure");
		// Treasure gold waits on the player as treasuregold and reaches CurrentGold only when Menu
		// loads.
		Assert.Equal(6, PlayerController.Instance.treasuregold);
		int gold = AchievementsManager.CurrentGold;
		SceneManager.LoadScene("Menu");
		Assert.Equal(gold + 6, AchievementsManager.CurrentGold);
	}

	[Fact]
	public void TheShopPanelSwitchesAndOpensByItselfOnceAfterARound() {
		Start("Menu");
		Shop shop = Object.FindObjectOfType<Shop>();
		Assert.False(shop.shopPanel.activeSelf);
		Scenes.Press("Shop");
		Assert.Equal((true, false), (shop.shopPanel.activeSelf, shop.levelsPanel.activeSelf));
		Scenes.Press("BackFromShop");
		Assert.Equal((false, true), (shop.shopPanel.activeSelf, shop.levelsPanel.activeSelf));
		// The flag opens the shop on the next Menu load only; the load after that starts with the
		// shop closed.
		GameInfo.shop = true;
		SceneManager.LoadScene("Menu");
		Host.Frame();
		Assert.True(Object.FindObjectOfType<Shop>().shopPanel.activeSelf);
		SceneManager.LoadScene("Menu");
		Host.Frame();
		Assert.False(Object.FindObjectOfType<Shop>().shopPanel.activeSelf);
	}

	[Fact]
	public void TheShopShowsTwoFishAtATimeAndWrapsRound() {
		// The cost shown is mass times value: 1 * 3 = 3, 2 * 4 = 8, and 1.5 * 3 = 4.5 shown as 4.
		// Back shows entries 2 and 0, and two Forwards wrap round to entries 1 and 2.
		Shop shop = Menu(0, ("Perch", 1, 3), ("Pike", 2, 4), ("Perch", 1.5f, 3));
		Assert.Equal("Perch 3,Pike 8", Shown(shop));
		Assert.True(shop.forwardBackShopButtons[0].activeSelf);
		Scenes.Press("Back");
		Assert.Equal("Perch 4,Perch 3", Shown(shop));
		Scenes.Press("Forward");
		Scenes.Press("Forward");
		Assert.Equal("Pike 8,Perch 4", Shown(shop));
	}

	[Fact]
	public void SellingCreditsTheFishShownAndRemovesIt() {
		Shop shop = Menu(0, ("Perch", 1, 3), ("Pike", 2, 4), ("Perch", 1.5f, 3));
		Scenes.Press("Back");
		// After Back, slot 0 holds entry 2, so selling it pays 4. With two fish left the paging
		// button hides. Selling the Pike in slot 1 brings the total to 4 + 8 = 12.
		Scenes.Press("Sell0");
		Assert.Equal(4, AchievementsManager.CurrentGold);
		Assert.Equal("Perch 3,Pike 8", Shown(shop));
		Assert.False(shop.forwardBackShopButtons[0].activeSelf);
		Scenes.Press("Sell1");
		Assert.Equal(12, AchievementsManager.CurrentGold);
		Assert.Equal("Perch 3", Shown(shop));
	}

	[Fact]
	public void UpgradesPayTheTableRaiseSpeedsAndStopAtItsEnd() {
		Shop shop = Menu(10);
		// 10 gold is short of the first upgrade.
		Assert.False(Scenes.Press("UpgradeButton"));
		Scenes.Press("BackFromShop");
		AchievementsManager.AddGold(75);
		Scenes.Press("Shop");
		Assert.True(Scenes.Press("UpgradeButton"));
		// The first upgrade costs 20 and raises charParam to 2. It also unlocks achievement 9,
		// whose 10 gold is credited at once: 85 - 20 + 10 = 75.
		Assert.Equal(85 - 20 + 10, AchievementsManager.CurrentGold);
		Assert.Equal(2, GameInfo.charParam);
		Assert.True(AchievementsManager.GetAchievementByID("9").Unlocked);
		Assert.Equal("60", shop.upgradeButtonText.text);
		Assert.True(Scenes.Press("UpgradeButton"));
		Assert.Equal(3, GameInfo.charParam);
		Assert.False(Scenes.Press("UpgradeButton"));
		// At charParam 3 the next Game scene sets both boat and rope speed to 3.5.
		SceneManager.LoadScene("Game");
		Host.Frame();
		Assert.Equal((3.5f, 3.5f), (PlayerController.Instance.boatSpeed, PlayerController.Instance.ropeSpeed));
	}

	[Fact]
	public void BuyingAddsBaitAndGoldThatIsShortDisablesTheButtons() {
		Shop shop = Menu(25);
		// Bait 0 costs 20, leaving 25 - 20 = 5. With 5 left both buy buttons show disabled, and
		// the press on BuyButton1 is refused.
		Assert.True(Scenes.Press("BuyButton0"));
		Assert.Equal(10, GameInfo.charConsumables[0]);
		Assert.Equal("10", shop.charConsumableTexts[0].text);
		Assert.Equal(5, AchievementsManager.CurrentGold);
		Assert.True(shop.buyButtonsDisabled[0].activeSelf && shop.buyButtonsDisabled[1].activeSelf);
		Assert.False(Scenes.Press("BuyButton1"));
	}

	[Fact]
	public void TheSavedFishConsumablesAndCharParamAreReadBackAtTheNextStart() {
		Menu(100, ("Perch", 1, 3), ("Pike", 2, 4));
		Scenes.Press("Sell0");
		Scenes.Press("UpgradeButton");
		Scenes.Press("BuyButton1");
		// The GameInfo object is destroyed and the statics overwritten before Menu reloads. The
		// unsold Pike, charParam 2 and the 5 bread bought therefore have to come back from what
		// was saved.
		Object.Destroy(GameInfo.Instance.gameObject);
		GameInfo.charParam = 1;
		GameInfo.charConsumables = new int[2];
		SceneManager.LoadScene("Menu");
		Assert.Equal("Pike", GameInfo.Instance.sList.Single().spriteName);
		Assert.Equal(2, GameInfo.charParam);
		Assert.Equal(5, GameInfo.charConsumables[1]);
	}

	[Fact]
	public void TheHudShowsLevelRoundTimeWormsAndTheMenuHeader() {
		Start("Game");
		Host.Frames(25);
		// The HUD shows level 1, a round time with one decimal and an "s" suffix, and the 10
		// starting worms.
		Assert.Equal(new[] { "1", "0.5s", "10" }, new[] { Session.FindText("Level").text, Session.FindText("RoundTime").text, Session.FindText("Worms").text });
		Start("Menu");
		AchievementsManager.AddXP(15);
		GameInfo.charConsumables[1] = 4;
		Scenes.Press("Shop");
		Scenes.Press("BackFromShop");
		Host.Frame();
		// After 15 XP the menu header shows level 2 and the bread count set above. It reads
		// consumable 1 as Bread and consumable 0 as Worms.
		Assert.Equal(new[] { "2", "15", "10", "0", "4" }, new[] { Session.FindText("Level").text, Session.FindText("XP").text, Session.FindText("Gold").text, Session.FindText("Worms").text, Session.FindText("Bread").text });
	}

	[Fact]
	public void TheLevelUpPanelShowsTheGoldThenFadesAndHides() {
		Start("Menu");
		AchievementsManager.AddXP(10);
		LvlText lvlUp = Object.FindObjectOfType<LvlText>();
		Assert.True(lvlUp.LvlUpPanel.activeSelf);
		// Reaching level 1 shows the panel and credits the 10 gold it reports.
		Assert.Equal(new[] { "Level 1!", "You gain 10 gold" }, new[] { lvlUp.lvlText.text, lvlUp.goldGainText.text });
		Assert.Equal(10, AchievementsManager.CurrentGold);
		// The text stays opaque for 100 frames, is part-faded 25 frames later, and the panel is
		// hidden after 100 more.
		Host.Frames(100);
		Assert.Equal(1, lvlUp.lvlText.color.a);
		Host.Frames(25);
		Assert.InRange(lvlUp.lvlText.color.a, 0.1f, 0.9f);
		Host.Frames(100);
		Assert.False(lvlUp.LvlUpPanel.activeSelf);
		AchievementsManager.AddXP(100000);
		// A grant that spans many levels reports 50 gold, not 10.
		Assert.Equal("You gain 50 gold", lvlUp.goldGainText.text);
	}

	[Fact]
	public void TheTimerTicksCountTimesAndAPauseSkipsATick() {
		Start("Menu");
		Timer timer = new GameObject("Timer").AddComponent<Timer>();
		int ticks = 0;
		timer.timerHendler = t => ticks++;
		// newTimer(3, 100) sets up three ticks. Frames spent paused produce none, and the count
		// reaches 3 after restarting.
		timer.newTimer(3, 100);
		timer.start();
		Host.Frames(7);
		Assert.Equal(1, ticks);
		timer.pause();
		Host.Frames(10);
		Assert.Equal(1, ticks);
		timer.start();
		Host.Frames(30);
		Assert.Equal(3, ticks);
		// Calling newTimer again allows three more ticks, for 6 in all.
		timer.newTimer(3, 100);
		timer.start();
		Host.Frames(40);
		Assert.Equal(6, ticks);
	}

	[Fact]
	public void TheExampleSessionPlaysToItsEnd() {
		StringWriter output = new StringWriter();
		Session.Play(output);
		foreach (string line in new[] { "Hooked LightFish: True", "Claim Fisherman +15", "Escape: profile window shown False, time scale 1",
			"EndText: You lose!", "Upgrade: True, worms: True, bread: True, worms again: False", "EndText: You win!",
			"LvlUpText: Level 31!", "1.5 s later it shows False", "after 2 s: 3 ticks", "read back: 1, 2, 3, 4, 9, id" }) {
			// Each expected line only has to appear somewhere in the transcript, in any order.
			Assert.Contains(line, output.ToString());
		}
	}
}
