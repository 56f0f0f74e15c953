using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The player's things between scenes: caught fish, consumables (0 worms, 1 bread), the upgrade
/// level charParam and the gold a level-up gives. One instance lives across scene loads; duplicates
/// destroy themselves.
/// </summary>
public class GameInfo : MonoBehaviour {

	public static GameInfo Instance;

	public static int charParam = 1;
	public static int[] charConsumables = new int[2];
	public static bool shop;
	public static int currentLvlFixed;

	public List<FishEntry> sList = new List<FishEntry>();
	public int[] goldForLvlUps;

	XmlParse fishXml = new XmlParse("xml/fishes");

	/// <summary>
	/// Reads back what the last session saved. The first charParam hooks a fish of mass 1.
	/// </summary>
	void Awake() {
		if (Instance != null) {
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
		sList = fishXml.Load<List<FishEntry>>();
		charParam = PlayerPrefs.GetInt("charParam", 1);
		for (int i = 0; i < charConsumables.Length; i++) {
			charConsumables[i] = PlayerPrefs.GetInt("charConsumables" + i, 0);
		}
		AchievementsManager.OnLevelUp += OnLevelUp;
	}

	public void Add(string spriteName, float mass, float value) {
		sList.Add(new FishEntry { spriteName = spriteName, mass = mass, value = value });
		SaveXml();
	}

	public void SaveXml() {
		fishXml.Save(sList);
	}

	public void SaveConsumables() {
		for (int i = 0; i < charConsumables.Length; i++) {
			PlayerPrefs.SetInt("charConsumables" + i, charConsumables[i]);
		}
	}

	public void SaveCharParams() {
		PlayerPrefs.SetInt("charParam", charParam);
	}

	/// <summary>
	/// Levels past the end of goldForLvlUps give its last entry. The level-up panel shows where the
	/// scene has one.
	/// </summary>
	void OnLevelUp(int level) {
		currentLvlFixed = Math.Min(level, goldForLvlUps.Length - 1);
		AchievementsManager.AddGold(goldForLvlUps[currentLvlFixed]);
		LvlText lvlText = FindObjectOfType<LvlText>();
		if (lvlText != null) {
			lvlText.LvlUpPanel.SetActive(true);
			lvlText.Appear();
		}
	}
}
