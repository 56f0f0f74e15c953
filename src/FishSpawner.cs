using UnityEngine;

public class FishSpawner : MonoBehaviour {

	public static FishSpawner Instance;

	public GameObject[] fishPrefabs;

	public int currentFishes;

	void Awake() {
		Instance = this;
	}

	/// <summary>
	/// Spawns each prefab once. Sharks can never be hooked, so only the others are counted.
	/// </summary>
	void Start () {
		foreach (GameObject prefab in fishPrefabs) {
			Instantiate(prefab);
			if (!prefab.GetComponent<Fish>().shark) {
				currentFishes++;
			}
		}
	}
}
