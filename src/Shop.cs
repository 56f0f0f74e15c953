/*
 * Shop screen that shows two caught fish from GameInfo.Instance.sList at a time, starting at
 * offset sdvig and wrapping around. Each fish can be sold for gold, and gold buys character
 * upgrades and consumables. Prices come from upgradeParamTable, indexed by charParam, and from
 * buyConsumables. Disabled overlays are shown where gold falls short, and each change is saved
 * through GameInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Shop : MonoBehaviour {

	public GameObject shopPanel;
	public GameObject levelsPanel;

	public GameObject[] forwardBackShopButtons;
	public GameObject[] shopFishes;
	public Image[] shopImages;
	public Text[] buttonCosts;

	public Text goldText;
	public Text lvlText;

	public Text upgradeButtonText;
	public Text[] buyButtonTexts;

	public int[] upgradeParamTable;
	public int[] buyConsumables;

	public GameObject upgradeButtonEnabled;
	public GameObject upgradeButtonDisabled;

	public GameObject[] buyButtonsEnabled;
	public GameObject[] buyButtonsDisabled;

	public Text charParamText;
	public Text[] charConsumableTexts;

	/// <summary>
	/// Offset into sList of the first slot shown, wrapped by the list count where used.
	/// </summary>
	public int sdvig = 0;

	void Start () {
		UpdateShopSprites ();

		UpdateShopTexts ();

		UpdateDisabledButtons ();
	}

	void Update () {
		
	}

	public void ShopButton() {
		shopPanel.SetActive (true);
		levelsPanel.SetActive (false);

		UpdateShopSprites ();

		UpdateShopTexts ();

		UpdateDisabledButtons ();
	}

	public void BackFromShopButton() {
		shopPanel.SetActive (false);
		levelsPanel.SetActive (true);
	}


	public void UpdateShopSprites() {
		UpdateForwardBackShopButtons ();

		// Slot i shows index i + sdvig wrapped; with 5 fish and sdvig 4, slot 0 shows fish 4 and
		// slot 1 shows fish 0.
		for (int i = 0; i < 2; i++) {
			int j = i + sdvig;

			if (GameInfo.Instance.sList.Count != 0) {
				j %= GameInfo.Instance.sList.Count;
			}
			if (j < 0) {
				j += GameInfo.Instance.sList.Count;
			}

			// A slot is shown only when the list has more than i fish; with one fish, slot 1 is
			// hidden.
			if (GameInfo.Instance.sList.Count > i) {
				shopFishes [i].SetActive (true);
				shopImages [i].sprite = ShopImageConverter.Instance.GetFish (GameInfo.Instance.sList [j].spriteName);
				// The price is mass × value, cut to int, so a product of 7.5 shows 7.
				buttonCosts [i].text = ((int)(GameInfo.Instance.sList [j].mass * GameInfo.Instance.sList [j].value)).ToString ();
			} else {
				shopFishes [i].SetActive (false);
			}
		}
	}

	public void ShopForward() {

		// Grows without bound; UpdateShopSprites wraps it.
		sdvig++;
		UpdateShopSprites ();
	}

	public void ShopBack() {

		// MinusMinus keeps the offset within 0 to count − 1.
		sdvig = MinusMinus (sdvig);

		UpdateShopSprites ();
	}



	/// <summary>
	/// The slot index is mapped the same way as in UpdateShopSprites, so the fish shown is the one
	/// sold, and it is paid for before removal.
	/// </summary>
	public void Sell(int i) {

		i += sdvig;

		i %= GameInfo.Instance.sList.Count;
		if (i < 0) {
			i += GameInfo.Instance.sList.Count;
		}

		AchievementsManager.AddGold((int)(GameInfo.Instance.sList [i].mass * GameInfo.Instance.sList [i].value));

		UpdateGoldExp ();

		GameInfo.Instance.sList.RemoveAt(i);
		GameInfo.Instance.SaveXml();
		UpdateShopSprites ();
		UpdateDisabledButtons ();
	}

	public void UpdateForwardBackShopButtons() {
		// The arrows appear only when there are more fish than slots.
		if (GameInfo.Instance.sList.Count <= shopFishes.Length) {
			forwardBackShopButtons [0].SetActive (false);
			forwardBackShopButtons [1].SetActive (false);
		}
		else {
			forwardBackShopButtons [0].SetActive (true);
			forwardBackShopButtons [1].SetActive (true);
		}
	}

	public void UpdateGoldExp() {
		
		goldText.text = AchievementsManager.CurrentGold.ToString();
		lvlText.text = (AchievementsManager.CurrentLvl + 1).ToString();
	}

	public void UpgradeButton(int i) {
		// Pays the price of the current parameter level, then raises the level; each upgrade adds
		// one progress to achievement "9".
		AchievementsManager.RemoveGold(upgradeParamTable[GameInfo.charParam]);
		GameInfo.charParam++;
		UpdateParamTexts ();

		GameInfo.Instance.SaveCharParams();

		UpdateDisabledButtons ();

		AchievementsManager.AddProgress("9", 1);
	}

	public void UpdateParamTexts() {
		charParamText.text = GameInfo.charParam.ToString();

		upgradeButtonText.text = upgradeParamTable [GameInfo.charParam].ToString();
		// At the last table entry the enabled upgrade button is hidden.
		if (GameInfo.charParam >= upgradeParamTable.Length - 1) {
			upgradeButtonEnabled.SetActive (false);
		}
		UpdateGoldExp();
	}

	public void BuyButton(int i) {
		// Adds 10 for index 0, 5 for index 1 and 0 for index 2.
		GameInfo.charConsumables[i] += (10 - 5 * i);
		AchievementsManager.RemoveGold(buyConsumables[i]);
		UpdateConsumableTexts ();

		GameInfo.Instance.SaveConsumables ();

		UpdateDisabledButtons ();
	}

	public void UpdateConsumableTexts() {

		for (int i = 0; i < charConsumableTexts.Length; i++) {
			charConsumableTexts [i].text = GameInfo.charConsumables [i].ToString ();

			buyButtonTexts [i].text = buyConsumables [i].ToString ();
		}
		UpdateGoldExp();
	}

	public void UpdateShopTexts() {
		UpdateGoldExp ();
		UpdateParamTexts ();
		UpdateConsumableTexts ();
	}

	public int MinusMinus(int i) {
		// With 5 fish, 0 becomes 4.
		return (i - 1 + GameInfo.Instance.sList.Count) % GameInfo.Instance.sList.Count;
	}

	public void UpdateDisabledButtons() {
		// Each overlay is toggled by comparing current gold with the current price.
		if (AchievementsManager.CurrentGold >= upgradeParamTable [GameInfo.charParam]) {
			upgradeButtonDisabled.SetActive( false);
		} else {
			upgradeButtonDisabled.SetActive( true);
		}

		for (int i = 0; i < GameInfo.charConsumables.Length; i++) {
			if (AchievementsManager.CurrentGold >= buyConsumables[i]) {
				buyButtonsDisabled [i].SetActive (false);
			} else {
				buyButtonsDisabled [i].SetActive (true);
			}
		}
	}

}
