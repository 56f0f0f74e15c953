// The host's scenes: what the Unity editor would hold for the round ("Game") and the menu ("Menu"),
// built from the game's classes with their inspector values, and buttons wired as the editor would.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes {
	/// <summary>
	/// ShopImageConverter gets these names and a sprite made for each, so entry i of both matches.
	/// They are also the sprite names of the LightFish and HeavyFish prefabs.
	/// </summary>
	public static readonly string[] FishSprites = { "Perch", "Pike" };
	/// <summary>
	/// Keyed by button name, so MakeButton overwrites an entry on each scene load. A button of an
	/// unloaded scene stays until replaced, and Press then finds it destroyed.
	/// </summary>
	public static readonly Dictionary<string, Button> Buttons = new Dictionary<string, Button>();
	/// <summary>
	/// Buttons whose clicks another object blocks while that object is active, as the shop's
	/// disabled buy and upgrade objects do.
	/// </summary>
	static readonly Dictionary<Button, GameObject> overlays = new Dictionary<Button, GameObject>();
	/// <summary>
	/// The previous Start's temporary folder, deleted with its contents when Start runs again.
	/// </summary>
	static string saveFolder;

	/// <summary>
	/// A new install: nothing saved yet, the shipped data in a save folder of its own, the game's
	/// static state as a fresh process has it; then the scene loads.
	/// </summary>
	public static void Start(string scene) {
		// Destroys every root object, kept ones too, and empties PlayerPrefs. The next GameInfo
		// Awake therefore reads the defaults (charParam 1, no consumables), and the old destroyed
		// GameInfo.Instance compares equal to null, so the new one takes its place.
		Host.Reset();
		GameInfo.shop = false;
		GameInfo.currentLvlFixed = 0;
		// Drops every handler an earlier session attached to these private static events.
		// GameInfo's Awake adds one to OnLevelUp each time, so without this a destroyed GameInfo
		// would stay attached.
		foreach (string e in new[] { "OnUnlock", "OnLevelUp" }) {
			typeof(AchievementsManager).GetField(e, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		}
		if (saveFolder != null) {
			Directory.Delete(saveFolder, true);
		}
		saveFolder = Directory.CreateTempSubdirectory("fishing").FullName;
		Directory.CreateDirectory(Path.Combine(saveFolder, "Resources", "xml"));
		// Copies each shipped xml file from the program's own Resources/xml, so saves made during
		// the session change only the copies.
		foreach (string f in Directory.GetFiles(Path.Combine(System.AppContext.BaseDirectory, "Resources", "xml"))) {
			File.Copy(f, Path.Combine(saveFolder, "Resources", "xml", Path.GetFileName(f)));
		}
		// XmlParse builds its paths from Application.dataPath, so from here on every load and save
		// goes to the copy.
		Application.dataPath = saveFolder;
		Host.RegisterScene("Game", BuildRound);
		Host.RegisterScene("Menu", BuildMenu);
		SceneManager.LoadScene(scene);
	}

	/// <summary>
	/// A click as the event system delivers it: only on a shown button that no overlay covers.
	/// </summary>
	public static bool Press(string name) {
		Button button = Buttons[name];
		GameObject overlay;
		// A destroyed object is never activeInHierarchy, so this also refuses buttons of an
		// unloaded scene. A button under a hidden parent counts as hidden too.
		if (!button.gameObject.activeInHierarchy || (overlays.TryGetValue(button, out overlay) && overlay.activeInHierarchy)) {
			return false;
		}
		button.onClick.Invoke();
		return true;
	}

	static GameObject Make(string name, GameObject parent, bool active = true) {
		GameObject go = new GameObject(name);
		if (parent != null) {
			go.transform.SetParent(parent.transform);
		}
		// An object made inactive here is not woken when the scene loads, since Host wakes only
		// live components. Its Awake runs later, when SetActive(true) makes it live.
		go.SetActive(active);
		return go;
	}

	static T Make<T>(string name, GameObject parent, bool active = true) where T : Component {
		// Outside a scene build AddComponent calls Awake at once. Every caller here runs inside
		// one, where Host holds Awake back until LoadScene wakes the finished scene, so fields set
		// after this call are in place by then.
		return Make(name, parent, active).AddComponent<T>();
	}

	static Text Label(string name, GameObject parent) {
		return Make<Text>(name, parent);
	}

	/// <summary>A button wired to its listener; gives its label.</summary>
	static Text MakeButton(string name, GameObject parent, UnityAction onClick, GameObject overlay = null) {
		Button button = Make<Button>(name, parent);
		button.onClick.AddListener(onClick);
		Buttons[name] = button;
		if (overlay != null) {
			overlays[button] = overlay;
		}
		// The label is a child named after the button plus Text, so a caller that needs the
		// button's object goes through the label's transform.parent.
		return Label(name + "Text", button.gameObject);
	}

	// Both scenes hold these; the first ones stay for the whole session.
	static void BuildKept() {
		// Indexed by the level GameInfo's OnLevelUp receives, capped at the last entry. Level 2
		// pays 20 gold; level 7 uses Math.Min(7, 5) = 5 and so pays 50.
		Make<GameInfo>("GameInfo", null).goldForLvlUps = new[] { 0, 10, 20, 30, 40, 50 };
		AchievementsUI ui = Make<AchievementsUI>("AchievementsUI", null);
		ui.debug = true;
		// Inactive, so the template panel under it is neither woken nor found by FindObjectsOfType
		// or GameObject.Find. A clone copies only the panel's own activeSelf, which is true, so
		// the clone is live.
		GameObject prefabs = Make("Prefabs", ui.gameObject, false);
		AchievementPanel panel = Panel("AchievementPanel", prefabs);
		ui.profileWindowHorizontal = Window("ProfileWindowHorizontal", ui.gameObject, panel);
		ui.profileWindowVertical = Window("ProfileWindowVertical", ui.gameObject, panel);
		ui.notification = Panel("Notification", ui.gameObject);
	}

	static AchievementPanel Panel(string name, GameObject parent) {
		AchievementPanel panel = Make<AchievementPanel>(name, parent);
		panel.gameObject.AddComponent<Image>();
		panel.nameField = Label("Name", panel.gameObject);
		panel.descriptionField = Label("Description", panel.gameObject);
		// Only the red channels differ, 0.5 against 1, and that is what Session.Show compares to
		// tell locked from unlocked.
		panel.lockedColor = new Color(0.5f, 0.5f, 0.5f, 1);
		panel.unlockedColor = new Color(1, 0.85f, 0.2f, 1);
		panel.rewardButton = Make<Button>("Reward", panel.gameObject);
		Label("RewardText", panel.rewardButton.gameObject);
		panel.progressImage = Make<Image>("Progress", panel.gameObject);
		return panel;
	}

	static ProfileWindow Window(string name, GameObject parent, AchievementPanel prefab) {
		ProfileWindow window = Make<ProfileWindow>(name, parent, false);
		window.playerLvlField = Label("PlayerLevel", window.gameObject);
		window.playerXPField = Label("PlayerXP", window.gameObject);
		window.playerGoldField = Label("PlayerGold", window.gameObject);
		window.achievementsContainer = Make("Achievements", window.gameObject);
		window.achievementPrefab = prefab;
		return window;
	}

	static void BuildRound() {
		BuildKept();
		GameObject hud = Make("HUD", null);
		Label("RoundTime", hud).gameObject.AddComponent<LevelTimer>();
		Label("Level", hud).gameObject.AddComponent<LevelText>();

		GameManager manager = Make<GameManager>("GameManager", null);
		manager.wormsText = Label("Worms", hud);
		manager.audioSource = manager.gameObject.AddComponent<AudioSource>();
		manager.catchSound = new AudioClip { name = "catch" };
		manager.eatSound = new AudioClip { name = "eat" };

		GameMenu menu = Make<GameMenu>("GameMenu", null);
		// Hidden, so Press refuses the ToMenu button under it until the end panel is shown.
		menu.endPanel = Make("EndPanel", menu.gameObject, false);
		menu.endText = Label("EndText", menu.endPanel);
		MakeButton("ToMenu", menu.endPanel, menu.OnMenuButton);

		PlayerController player = Make<PlayerController>("Player", null);
		player.transform.position = new Vector3(0, 3, 0);
		player.boat = Make<Boat>("Boat", player.gameObject);
		player.rope = Make("Rope", player.gameObject);
		player.rope.transform.position = new Vector3(0, 2.5f, 0);
		player.hook = Make("Hook", player.gameObject);
		player.hook.transform.position = new Vector3(0, 2, 0);
		player.hook.AddComponent<Hook>().speedFailure = 6;
		player.hook.AddComponent<SpriteRenderer>();
		// Host.Contact gives each side the other's Collider2D and sends nothing to a side whose
		// partner has none, so the hook and every fish need one.
		player.hook.AddComponent<Collider2D>();
		// Three hearts for hp 3; Session counts the active ones.
		player.hpImages = new[] { Make("Heart1", hud), Make("Heart2", hud), Make("Heart3", hud) };
		player.hp = 3;
		player.playerBorderPosition = new Vector2(-6, 6);
		player.ropeBorderPosition = new Vector2(0, -3);
		player.boatBaseSpeed = 2;
		player.boatScaleSpeed = 0.5f;
		player.ropeBaseSpeed = 2;
		player.ropeScaleSpeed = 0.5f;
		player.scaleMultiplier = 1;
		player.defaultWorms = 10;

		// Inactive like the achievement Prefabs. FishSpawner's Start clones each entry into a live
		// root object named, for example, LightFish(Clone), which is the name Session looks up.
		GameObject prefabs = Make("FishPrefabs", null, false);
		// The shark is not counted, so currentFishes starts at 4. Treasure, destroyed while
		// hooked, adds (int)(1 * 6) = 6 treasure gold.
		Make<FishSpawner>("FishSpawner", null).fishPrefabs = new[] {
			FishPrefab("LightFish", prefabs, "Fish", "Perch", 1, 3, 15, false, -4),
			FishPrefab("HeavyFish", prefabs, "Fish", "Pike", 2, 4, 20, false, 4),
			FishPrefab("Shark", prefabs, "Fish", "Shark", 5, 0, 0, true, -1),
			FishPrefab("Treasure", prefabs, "Treasure", "Chest", 1, 6, 5, false, 2),
			FishPrefab("Garbage", prefabs, "Garbage", "Boot", 1, 0, 2, false, 0),
		};
	}

	static GameObject FishPrefab(string name, GameObject parent, string tag, string sprite, float mass, float value, float expValue, bool shark, float x) {
		Fish fish = Make<Fish>(name, parent);
		fish.gameObject.tag = tag;
		fish.transform.position = new Vector3(x, -1, 0);
		fish.mass = mass;
		fish.value = value;
		fish.expValue = expValue;
		fish.shark = shark;
		// Units per second of scaled time, so the fish stand still while timeScale is 0.
		fish.speed = 0.2f;
		fish.gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite { name = sprite };
		fish.gameObject.AddComponent<Collider2D>();
		return fish.gameObject;
	}

	static void BuildMenu() {
		BuildKept();
		Shop shop = Make<Shop>("Shop", null);
		GameObject levels = shop.levelsPanel = Make("LevelsPanel", shop.gameObject);
		GameObject panel = shop.shopPanel = Make("ShopPanel", shop.gameObject, false);

		LvlsPanel header = Make<LvlsPanel>("Header", levels);
		header.expText = Label("XP", header.gameObject);
		header.goldText = Label("Gold", header.gameObject);
		header.wormsText = Label("Worms", header.gameObject);
		header.breadText = Label("Bread", header.gameObject);
		MakeButton("Shop", levels, shop.ShopButton);
		MakeButton("BackFromShop", panel, () => { shop.BackFromShopButton(); header.UpgateLvlsPanelTopHeader(); });

		// MakeButton returns the label, so transform.parent reaches the Forward and Back button
		// objects the shop keeps.
		shop.forwardBackShopButtons = new[] { MakeButton("Forward", panel, shop.ShopForward).transform.parent.gameObject, MakeButton("Back", panel, shop.ShopBack).transform.parent.gameObject };
		shop.shopFishes = new GameObject[2];
		shop.shopImages = new Image[2];
		shop.buttonCosts = new Text[2];
		shop.buyButtonsEnabled = new GameObject[2];
		shop.buyButtonsDisabled = new GameObject[2];
		shop.buyButtonTexts = new Text[2];
		shop.charConsumableTexts = new Text[2];
		for (int i = 0; i < 2; i++) {
			// A fresh copy on each pass for the lambdas below to capture; capturing i would give
			// every button the final value 2.
			int slot = i;
			shop.shopFishes[i] = Make("ShopFish" + i, panel);
			shop.shopImages[i] = Make<Image>("Picture", shop.shopFishes[i]);
			shop.buttonCosts[i] = MakeButton("Sell" + i, shop.shopFishes[i], () => shop.Sell(slot));
			shop.buyButtonsEnabled[i] = Make("Buy" + i, panel);
			shop.buyButtonsDisabled[i] = Make("BuyDisabled" + i, panel);
			// While BuyDisabled is active, Press refuses this button even though it is shown.
			shop.buyButtonTexts[i] = MakeButton("BuyButton" + i, shop.buyButtonsEnabled[i], () => shop.BuyButton(slot), shop.buyButtonsDisabled[i]);
			shop.charConsumableTexts[i] = Label("Consumable" + i, panel);
		}
		shop.goldText = Label("ShopGold", panel);
		shop.lvlText = Label("ShopLevel", panel);
		shop.charParamText = Label("CharParam", panel);
		shop.upgradeParamTable = new[] { 0, 20, 60, 150 };
		shop.buyConsumables = new[] { 20, 10 };
		shop.upgradeButtonEnabled = Make("Upgrade", panel);
		shop.upgradeButtonDisabled = Make("UpgradeDisabled", panel);
		shop.upgradeButtonText = MakeButton("UpgradeButton", shop.upgradeButtonEnabled, () => shop.UpgradeButton(0), shop.upgradeButtonDisabled);

		ShopImageConverter images = Make<ShopImageConverter>("ShopImageConverter", null);
		images.shopPanel = panel;
		images.spriteNames = FishSprites;
		images.sprites = FishSprites.Select(n => new Sprite { name = n }).ToArray();

		LvlText lvlUp = Make<LvlText>("LvlUp", null);
		// Hidden until GameInfo's OnLevelUp shows it. Only this scene makes a LvlText, so a
		// level-up during a round shows no panel.
		lvlUp.LvlUpPanel = Make("LvlUpPanel", lvlUp.gameObject, false);
		lvlUp.lvlText = Label("LvlUpText", lvlUp.LvlUpPanel);
		lvlUp.goldGainText = Label("GoldGainText", lvlUp.LvlUpPanel);
		lvlUp.stars = Make<Image>("Stars", lvlUp.LvlUpPanel);
		Label("Level", levels).gameObject.AddComponent<LevelText>();
	}
}
