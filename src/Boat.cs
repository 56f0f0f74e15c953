/*
 * Holds the boat's mass; AddMass raises it by each given amount.
 */
using UnityEngine;

public class Boat : MonoBehaviour {

	public float mass;

	public void AddMass(float _mass) {
		mass += _mass;
	}
}
