/*
 * Tracks which named sensor colliders overlap this trigger, exposing one static flag per name.
 */
using UnityEngine;

public class OnTriggerMission3 : MonoBehaviour {

	public static bool right, left, rightB, leftB, backL, backR, back, frontL, frontR;

	/// <summary>
	/// The flags are static and outlive scene loads, so each Start clears them.
	/// </summary>
	void Start () {
		left = false;
		leftB = false;
		right = false;
		rightB = false;
		back = false;
		backL = false;
		backR = false;
		frontL = false;
		frontR = false;
	}

	void Update () {

	}

	void OnTriggerEnter (Collider collider) {
	}
	
	/// <summary>
	/// Flags are set on every stay step rather than once on enter, so a flag cleared when one
	/// same-named collider leaves is set again while another still overlaps.
	/// </summary>
	void OnTriggerStay (Collider collider) {
			if (collider.gameObject.name == "CubeL") {
				left = true;
			}
			if (collider.gameObject.name == "CubeR") {
				right = true;
			}
			if (collider.gameObject.name == "TouchL") {
				backL = true;
			}
			if (collider.gameObject.name == "TouchR") {
				backR = true;
			}
			if (collider.gameObject.name == "BCubeL") {
				leftB = true;
			}
			if (collider.gameObject.name == "BCubeR") {
				rightB = true;
			}
			if (collider.gameObject.name == "BTouchL") {
				frontL = true;
			}
			if (collider.gameObject.name == "BTouchR") {
				frontR = true;
			}
	}
	
	/// <summary>
	/// Each exit clears the flag for that name; names not listed change nothing.
	/// </summary>
	void OnTriggerExit (Collider collider){

			if (collider.gameObject.name == "CubeL") {
				left = false;
			}
			if (collider.gameObject.name == "CubeR") {
				right = false;
			}
			if (collider.gameObject.name == "TouchL") {
				backL = false;
			}
			if (collider.gameObject.name == "TouchR") {
				backR = false;
			}
			if (collider.gameObject.name == "BCubeL") {
				leftB = false;
			}
			if (collider.gameObject.name == "BCubeR") {
				rightB = false;
			}
			if (collider.gameObject.name == "BTouchL") {
				frontL = false;
			}
			if (collider.gameObject.name == "BTouchR") {
				frontR = false;
			}
	}
}
