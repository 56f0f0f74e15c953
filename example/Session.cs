// The start: plays the Unity host's part for one session of the game, as a person would play it, and
// prints after each step what the player would see. Every result comes from the game's classes.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Session {
	/// <summary>
	/// Writes go nowhere until Play sets the writer; Main passes the console.
	/// </summary>
	static TextWriter output = TextWriter.Null;

	public static void Main() {
		Play(Console.Out);
	}

	public static void Play(TextWriter writer) {
		output = writer;
		Scenes.Start("Game");
		// The first frame runs each woken script's Start, so the fish are spawned and the texts
		// filled before anything is shown.
		Host.Frame();
		Show("The round starts");

		// Three quarters of the 1280-wide screen is x 960; 150 frames of 0.02 s each make the 3 s
		// reported below.
		Lower(Screen.width * 0.75f, 150);
		Say("Held the right half for 3 s: boat x " + PlayerController.Instance.transform.position.x + ", line y " + PlayerController.Instance.rope.transform.position.y);
		Catch("LightFish");
		Lower(Screen.width * 0.25f, 50);
		Say("Held the left half for 1 s: boat x " + PlayerController.Instance.transform.position.x);
		Catch("Treasure");
		Lower(Screen.width * 0.75f, 30);
		Catch("Garbage");
		Lower(Screen.width * 0.75f, 30);
		Bite("Shark");

		AchievementsUI.Instance.ShowProfileWindow();
		Host.Frame();
		Show("Profile window open, time scale " + Time.timeScale);
		// Searches afresh after each click, so a panel drops out once its reward button is hidden.
		for (AchievementPanel panel = Claimable(); panel != null; panel = Claimable()) {
			Say("Claim " + panel.achievement.name + " " + panel.rewardButton.GetComponentInChildren<Text>().text);
			panel.rewardButton.onClick.Invoke();
		}
		// The 160 frames are 3.2 s of real time. With timeScale 0, deltaTime is 0, so scaled time
		// and WaitForSeconds coroutines stand still.
		Host.Frames(160);
		Show("Rewards claimed; 3.2 s later, time still paused");
		// The key counts for the next frame only; Frame clears it at its end.
		Host.PressKey(KeyCode.Escape);
		Host.Frame();
		Say("Escape: profile window shown " + AchievementsUI.Instance.profileWindowHorizontal.gameObject.activeSelf + ", time scale " + Time.timeScale);

		Lower(Screen.width * 0.25f, 30);
		Bite("HeavyFish");
		Lower(Screen.width * 0.25f, 30);
		Bite("Shark");
		Show("Third heart lost");

		// Press returns false and does nothing while the end panel is hidden.
		Scenes.Press("ToMenu");
		Host.Frame();
		Show("Back in the menu: the shop opens by itself");
		// The presses run left to right. Each result tells whether the click got through, and it
		// is false where a disabled overlay was active.
		Say("Upgrade: " + Scenes.Press("UpgradeButton") + ", worms: " + Scenes.Press("BuyButton0") + ", bread: " + Scenes.Press("BuyButton1") + ", worms again: " + Scenes.Press("BuyButton0"));
		Show("After shopping");
		Scenes.Press("BackFromShop");
		Show("Back from the shop");

		SceneManager.LoadScene("Game");
		Host.Frame();
		Show("Round two, line speed " + PlayerController.Instance.ropeSpeed);
		// The four non-shark prefabs, the ones FishSpawner counts.
		foreach (string fish in new[] { "HeavyFish", "LightFish", "Treasure", "Garbage" }) {
			Lower(Screen.width * 0.75f, 30);
			Catch(fish);
		}
		Scenes.Press("ToMenu");
		Host.Frame();
		Show("Back in the menu after a win");
		Scenes.Press("Forward");
		Show("Forward");
		Scenes.Press("Forward");
		Show("Forward again");
		Scenes.Press("Back");
		Scenes.Press("Sell1");
		Show("Back, then sold the right-hand fish");

		// Host.Gui holds only the last frame's OnGUI texts, so a frame runs before it is read.
		Host.Frame();
		Say("Debug overlay: " + string.Join(" | ", Host.Gui).Replace("\n", ""));
		// The next frame's OnGUI sees the click, and the first GUI.Button containing it consumes
		// it.
		Host.ClickGUI(1, 141);
		Host.Frame();
		Host.ClickGUI(Screen.width - 1, 1);
		Host.Frame();
		Show("Clicked the fourth achievement and the XP button");
		Say("Debug overlay: " + string.Join(" | ", Host.Gui).Replace("\n", ""));
		Host.Frames(100);
		Say("2 s later the level-up panel shows " + Visible("LvlUpPanel") + ", text alpha " + FindText("LvlUpText").color.a);
		Host.Frames(75);
		Say("1.5 s later it shows " + Visible("LvlUpPanel"));
		Host.ClickGUI(Screen.width - 1, 51);
		Host.Frame();
		Say("Clicked the gold button: gold " + AchievementsManager.CurrentGold);

		Timer timer = new GameObject("Timer").AddComponent<Timer>();
		int ticks = 0;
		timer.timerHendler = t => ticks++;
		timer.newTimer(3, 500);
		timer.start();
		Host.Frames(100);
		Say("Timer of 3 ticks every 500 ms, after 2 s: " + ticks + " ticks");

		AchievementsManager.DeleteAchievement(AchievementsManager.GetAchievementByID("5"));
		AchievementsManager.AddAchievement();
		AchievementsManager.Save();
		AchievementsManager.LoadAchievements();
		Say("The editor deleted achievement 5 and added one, saved, read back: " + string.Join(", ", AchievementsManager.achs.Select(a => a.id)));
	}

	/// <summary>A finger held on the screen for a number of frames, then lifted.</summary>
	public static void Lower(float x, int frames) {
		// Began in the first frame and Moved for the rest, so the finger is down for all the
		// frames: 150 gives 1 + 149.
		Host.Touch(x, TouchPhase.Began);
		Host.Frame();
		Host.Touch(x, TouchPhase.Moved);
		Host.Frames(frames - 1);
		Host.Release();
	}

	/// <summary>The hook meets the fish, as the physics would report it.</summary>
	public static void Contact(string fish) {
		// Host.Clone appends (Clone) to copies. Find sees only active objects, so the fish must
		// still be in the scene.
		Host.Contact(PlayerController.Instance.hook, GameObject.Find(fish + "(Clone)"));
	}

	public static void Catch(string fish) {
		Contact(fish);
		Say("Hooked " + fish + ": " + PlayerController.Instance.hooked);
		// At most 500 frames, which is 10 s at 0.02 s, while the fish stays hooked.
		for (int i = 0; i < 500 && PlayerController.Instance.hooked; i++) {
			Host.Frame();
		}
		Show("Landed " + fish + ", treasure gold " + PlayerController.Instance.treasuregold + ", boat mass " + PlayerController.Instance.boat.mass + ", fish left " + FishSpawner.Instance.currentFishes + ", " + LastSound());
	}

	public static void Bite(string fish) {
		Contact(fish);
		Say("Failed bite on " + fish + ": " + LastSound() + ", hook alpha " + PlayerController.Instance.hook.GetComponent<SpriteRenderer>().color.a + ", hearts " + PlayerController.Instance.hpImages.Count(h => h.activeSelf) + ", fish speed " + GameObject.Find(fish + "(Clone)").GetComponent<Fish>().speed);
		for (int i = 0; i < 500 && PlayerController.Instance.pull; i++) {
			Host.Frame();
		}
		Say("Line back up: hook alpha " + PlayerController.Instance.hook.GetComponent<SpriteRenderer>().color.a);
	}

	static string LastSound() {
		// Throws if the source has played nothing yet.
		return "sound " + GameManager.Instance.audioSource.played.Last().name;
	}

	static AchievementPanel Claimable() {
		// Only panels inside a ProfileWindow, so not the notification panel. FindObjectsOfType
		// skips inactive objects, so only the open window counts.
		return UnityEngine.Object.FindObjectsOfType<AchievementPanel>().FirstOrDefault(p => p.GetComponentInParent<ProfileWindow>() != null && p.rewardButton.gameObject.activeSelf);
	}

	static bool Visible(string name) {
		return GameObject.Find(name) != null;
	}

	public static Text FindText(string name) {
		// Throws when no active Text has that name.
		return UnityEngine.Object.FindObjectsOfType<Text>().First(t => t.gameObject.name == name);
	}

	static void Say(string line) {
		output.WriteLine(line);
	}

	/// <summary>The step, every text on screen and the player's gold, XP and level.</summary>
	static void Show(string step) {
		Say("== " + step);
		// Only active Texts are listed, and empty ones are skipped.
		foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.text != "")) {
			AchievementPanel panel = text.GetComponentInParent<AchievementPanel>();
			// Only a panel's Name label gets the fill. A red channel equal to unlockedColor's
			// marks it unlocked, and the fill amount is rounded to two places.
			string fill = (panel != null && text.gameObject.name == "Name") ? " (" + (panel.GetComponent<Image>().color.r == panel.unlockedColor.r ? "unlocked" : "locked") + ", " + Math.Round(panel.progressImage.fillAmount, 2) + " full)" : "";
			Say("   " + text.gameObject.name + ": " + text.text.Replace("\n", " ") + fill);
		}
		// The level is shown counting from 1.
		Say("   gold " + AchievementsManager.CurrentGold + ", XP " + AchievementsManager.CurrentXP + " / " + AchievementsManager.XPToNextLevel + ", level " + (AchievementsManager.CurrentLvl + 1));
	}
}
