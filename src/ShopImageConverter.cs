/*
 * Scene singleton that finds a sprite by name through the parallel arrays spriteNames and sprites.
 * On Start it opens the shop panel once when GameInfo.shop is set, then clears the flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ShopImageConverter : MonoBehaviour {

	public static ShopImageConverter Instance;

	public Sprite[] sprites;

	public string[] spriteNames;

	public GameObject shopPanel;

	void Awake() {
		Instance = this;
	}

	void Start () {
		if (GameInfo.shop) {
			shopPanel.SetActive (true);
			GameInfo.shop = false;
		}
	}

	void Update () {
		
	}

	public Sprite GetFish(string searchedSpriteName) {
		
		// spriteNames[k] pairs with sprites[k].
		int index = Array.FindIndex(spriteNames, item => item.Equals(searchedSpriteName));
		return sprites[index];
	}
}
