using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The round's end panel and its way back to the menu.
/// </summary>
public class GameMenu : MonoBehaviour {

	public static GameMenu Instance;

	public GameObject endPanel;
	public Text endText;
	public string menuScene = "Menu";

	void Awake() {
		Instance = this;
	}

	/// <summary>
	/// A loss passes no numbers: OnEnd(false, 0, 0, -1).
	/// </summary>
	public void OnEnd(bool win, int time, int gold, int hearts) {
		endPanel.SetActive(true);
		endText.text = win ? "You win! " + time + "s, treasure " + gold + " gold, hearts " + hearts : "You lose!";
	}

	/// <summary>
	/// The end panel's button: the menu opens with the shop.
	/// </summary>
	public void OnMenuButton() {
		GameInfo.shop = true;
		SceneManager.LoadScene(menuScene);
	}
}
