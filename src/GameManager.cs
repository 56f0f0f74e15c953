using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the round: its clock, the worms text, the end checks and the sounds.
/// </summary>
public class GameManager : MonoBehaviour {

	public static GameManager Instance;

	public float gameTime;
	public Text wormsText;
	public AudioSource audioSource;
	public AudioClip catchSound;
	public AudioClip eatSound;

	void Awake() {
		Instance = this;
	}

	void Start () {
		UpdateWormsText ();
	}

	void Update () {
		gameTime += Time.deltaTime;
	}

	public void UpdateWormsText() {
		wormsText.text = GameInfo.charConsumables[0].ToString();
	}

	public void CheckWorms() {
		if (GameInfo.charConsumables[0] <= 0) {
			GameMenu.Instance.OnEnd(false, 0, 0, -1);
		}
	}

	/// <summary>
	/// Won when no fish are left, else lost when the worms are out.
	/// </summary>
	public void CheckWinConditions() {
		if (FishSpawner.Instance.currentFishes <= 0) {
			GameMenu.Instance.OnEnd(true, (int)gameTime, PlayerController.Instance.treasuregold, PlayerController.Instance.hp);
		} else {
			CheckWorms();
		}
	}

	public void PlayOneShotCatchSound() {
		audioSource.PlayOneShot(catchSound);
	}

	public void PlayOneShotEatSound() {
		audioSource.PlayOneShot(eatSound);
	}
}
