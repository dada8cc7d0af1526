/*
 * Records, as static flags, which named sensor colliders are inside this trigger. Each sensor name
 * maps to one flag, and the collider's tag, 1, 2 or 3, chooses the set: no suffix, suffix 2 or
 * suffix 3. OnTriggerEnter sets a flag and OnTriggerExit clears the same one, so each flag
 * reflects the latest enter or exit for that name and tag pair.
 */
using UnityEngine;

public class OnTriggerSnow : MonoBehaviour {

	/// <summary>
	/// Like OnTriggerMission3, Start clears these statics, since they survive scene loads.
	/// </summary>
	public static bool backL, backR, back, frontL, frontR;
	/// <summary>
	/// Same roles as the tag 1 flags above, for colliders tagged 2; the next line covers tag 3.
	/// </summary>
	public static bool backL2, backR2, back2, frontL2, frontR2;
	public static bool backL3, backR3, back3, frontL3, frontR3;
	/// <summary>
	/// Set by CubeR and CubeL colliders; the suffix again follows the tag.
	/// </summary>
	public static bool right,left;
	public static bool right2,left2;
	public static bool right3,left3;

	void Start () {
		backL = backR = back = frontL = frontR = false;
		backL2 = backR2 = back2 = frontL2 = frontR2 = false;
		backL3 = backR3 = back3 = frontL3 = frontR3 = false;
		right = left = right2 = left2 = right3 = left3 = false;
	}

	void Update () {
	}

	/// <summary>
	/// Names map as TouchL to backL, TouchR to backR, TouchBL to frontL, TouchBR to frontR, CubeL
	/// to left and CubeR to right; a collider whose name or tag fits none of these changes nothing.
	/// Example: entering TouchBR tagged 2 sets frontR2.
	/// </summary>
	void OnTriggerEnter (Collider collider) {
		if (collider.gameObject.name == "TouchL" && collider.transform.tag == "1") {
			backL = true;
		}
		if (collider.gameObject.name == "TouchR" && collider.transform.tag == "1") {
			backR = true;
		}
		if (collider.gameObject.name == "TouchBL" && collider.transform.tag == "1") {
			frontL = true;
		}
		if (collider.gameObject.name == "TouchBR" && collider.transform.tag == "1") {
			frontR = true;
		}
		if (collider.gameObject.name == "CubeL" && collider.transform.tag == "1") {
			left = true;
		}
		if (collider.gameObject.name == "CubeR" && collider.transform.tag == "1") {
			right = true;
		}
		if (collider.gameObject.name == "TouchL" && collider.transform.tag == "2") {
			backL2 = true;
		}
		if (collider.gameObject.name == "TouchR" && collider.transform.tag == "2") {
			backR2 = true;
		}
		if (collider.gameObject.name == "TouchBL" && collider.transform.tag == "2") {
			frontL2 = true;
		}
		if (collider.gameObject.name == "TouchBR" && collider.transform.tag == "2") {
			frontR2 = true;
		}
		if (collider.gameObject.name == "CubeL" && collider.transform.tag == "2") {
			left2 = true;
		}
		if (collider.gameObject.name == "CubeR" && collider.transform.tag == "2") {
			right2 = true;
		}
		if (collider.gameObject.name == "TouchL" && collider.transform.tag == "3") {
			backL3 = true;
		}
		if (collider.gameObject.name == "TouchR" && collider.transform.tag == "3") {
			backR3 = true;
		}
		if (collider.gameObject.name == "TouchBL" && collider.transform.tag == "3") {
			frontL3 = true;
		}
		if (collider.gameObject.name == "TouchBR" && collider.transform.tag == "3") {
			frontR3 = true;
		}
		if (collider.gameObject.name == "CubeL" && collider.transform.tag == "3") {
			left3 = true;
		}
		if (collider.gameObject.name == "CubeR" && collider.transform.tag == "3") {
			right3 = true;
		}
	}
	
	void OnTriggerStay (Collider coll) {

	}
	
	/// <summary>
	/// Mirrors OnTriggerEnter name for name. Flags are set only on enter, not on each stay step as
	/// in OnTriggerMission3, so when two same-named, same-tagged colliders overlap at once the flag
	/// is false after the first one exits.
	/// </summary>
	void OnTriggerExit (Collider coll){
		if (coll.gameObject.name == "TouchL" && coll.transform.tag == "1") {
			backL = false;
		}
		if (coll.gameObject.name == "TouchR" && coll.transform.tag == "1") {
			backR = false;
		}
		if (coll.gameObject.name == "TouchBL" && coll.transform.tag == "1") {
			frontL = false;
		}
		if (coll.gameObject.name == "TouchBR" && coll.transform.tag == "1") {
			frontR = false;
		}
		if (coll.gameObject.name == "CubeL" && coll.transform.tag == "1") {
			left = false;
		}
		if (coll.gameObject.name == "CubeR" && coll.transform.tag == "1") {
			right = false;
		}
		if (coll.gameObject.name == "TouchL" && coll.transform.tag == "2") {
			backL2 = false;
		}
		if (coll.gameObject.name == "TouchR" && coll.transform.tag == "2") {
			backR2 = false;
		}
		if (coll.gameObject.name == "TouchBL" && coll.transform.tag == "2") {
			frontL2 = false;
		}
		if (coll.gameObject.name == "TouchBR" && coll.transform.tag == "2") {
			frontR2 = false;
		}
		if (coll.gameObject.name == "CubeL" && coll.transform.tag == "2") {
			left2 = false;
		}
		if (coll.gameObject.name == "CubeR" && coll.transform.tag == "2") {
			right2 = false;
		}
		if (coll.gameObject.name == "TouchL" && coll.transform.tag == "3") {
			backL3 = false;
		}
		if (coll.gameObject.name == "TouchR" && coll.transform.tag == "3") {
			backR3 = false;
		}
		if (coll.gameObject.name == "TouchBL" && coll.transform.tag == "3") {
			frontL3 = false;
		}
		if (coll.gameObject.name == "TouchBR" && coll.transform.tag == "3") {
			frontR3 = false;
		}
		if (coll.gameObject.name == "CubeL" && coll.transform.tag == "3") {
			left3 = false;
		}
		if (coll.gameObject.name == "CubeR" && coll.transform.tag == "3") {
			right3 = false;
		}
	}
}
