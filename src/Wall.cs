/*
 * Tracks, in static flags that other scripts can read, whether colliders named "SideR" or "SideL"
 * are inside this object's trigger, with separate flags for the tags "Player", "1", "2" and "3".
 * OnTriggerStay sets the matching flag on every physics step while that collider overlaps, and
 * OnTriggerExit clears it when the collider leaves. Because the flags are static, all Wall
 * instances share them.
 */
using UnityEngine;


public class Wall : MonoBehaviour {
	
	/// <summary>
	/// Right and left flags for the "Player" tag; the numbered pairs below belong to the tags "1",
	/// "2" and "3".
	/// </summary>
	public static bool sideR,sideL;
	public static bool sideR1,sideL1;
	public static bool sideR2,sideL2;
	public static bool sideR3,sideL3;
	// Use this for initialization
	void Start () {
		// Static fields keep their values across scene loads, so each Wall clears all eight flags
		// when it starts.
		sideR = false;
		sideR1 = false;
		sideR2 = false;
		sideR3 = false;
		sideL = false;
		sideL1 = false;
		sideL2 = false;
		sideL3 = false;
		}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerStay (Collider collider){
		// Both the name and the tag must match, so a "SideR" collider with any other tag sets
		// nothing.
		if(collider.gameObject.name == "SideR" && collider.transform.tag == "Player"){
			sideR = true;
		}
		if(collider.gameObject.name == "SideL" && collider.transform.tag == "Player"){
			sideL = true;
		}
		if(collider.gameObject.name == "SideR" && collider.transform.tag == "1"){
			sideR1 = true;
		}
		if(collider.gameObject.name == "SideL" && collider.transform.tag == "1"){
			sideL1 = true;
		}
		if(collider.gameObject.name == "SideR" && collider.transform.tag == "2"){
			sideR2 = true;
		}
		if(collider.gameObject.name == "SideL" && collider.transform.tag == "2"){
			sideL2 = true;
		}
		if(collider.gameObject.name == "SideR" && collider.transform.tag == "3"){
			sideR3 = true;
		}
		if(collider.gameObject.name == "SideL" && collider.transform.tag == "3"){
			sideL3 = true;
		}

	}
	/// <summary>
	/// Clears only the flag matching the leaving collider's name and tag, and the other flags keep
	/// their state.
	/// </summary>
	void OnTriggerExit (Collider collider){
		if(collider.gameObject.name == "SideR" && collider.transform.tag == "Player"){
			sideR = false;
		}
		if(collider.gameObject.name == "SideL" && collider.transform.tag == "Player"){
			sideL = false;
		}
		if(collider.gameObject.name == "SideR" && collider.transform.tag == "1"){
			sideR1 = false;
		}
		if(collider.gameObject.name == "SideL" && collider.transform.tag == "1"){
			sideL1 = false;
		}
		if(collider.gameObject.name == "SideR" && collider.transform.tag == "2"){
			sideR2 = false;
		}
		if(collider.gameObject.name == "SideL" && collider.transform.tag == "2"){
			sideL2 = false;
		}
		if(collider.gameObject.name == "SideR" && collider.transform.tag == "3"){
			sideR3 = false;
		}
		if(collider.gameObject.name == "SideL" && collider.transform.tag == "3"){
			sideL3 = false;
		}
		
	}
}
