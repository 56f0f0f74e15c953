using UnityEngine;

public class Fish : MonoBehaviour {

	public float mass;

	public float value;

	public float expValue;

	public bool shark;

	public bool hooked;

	public float speed;

	/// <summary>
	/// A hooked fish follows the hook; a free one swims along x at speed.
	/// </summary>
	void Update () {
		if (hooked) {
			transform.position = PlayerController.Instance.hook.transform.position;
		} else {
			transform.position = new Vector3(transform.position.x + speed * Time.deltaTime, transform.position.y, transform.position.z);
		}
	}

	/// <summary>
	/// A landed Treasure is worth mass * value gold, priced like a fish in the shop.
	/// </summary>
	void OnDestroy() {
		if (hooked && CompareTag("Treasure")) {
			PlayerController.Instance.treasuregold += (int)(mass * value);
		}
	}
}
