using UnityEngine;

public class Side : MonoBehaviour {

	/// <summary>
	/// sideL and sideR are written by PoliceBotAI2 from the CarWallL and CarWallR zones. The other
	/// four are set here, on the zones 3Left and 3Right, by bot 3's colliders SideL and SideR (tag
	/// 3): sideL3R means SideL inside 3Right.
	/// </summary>
	public static bool sideL, sideR;
	public static bool sideL3L, sideR3L, sideL3R, sideR3R;

	// Static, so each Side's Start clears them all for the new scene.
	void Start () {
		sideL = false;
		sideR = false;
		sideL3L = false;
		sideR3L = false;
		sideL3R = false;
		sideR3R = false;
	}

	void OnTriggerStay (Collider collider){
		if(collider.transform.tag != "3"){
			return;
		}
		if(transform.name == "3Left" && collider.gameObject.name == "SideL"){
			sideL3L = true;
		}
		if(transform.name == "3Left" && collider.gameObject.name == "SideR"){
			sideR3L = true;
		}
		if(transform.name == "3Right" && collider.gameObject.name == "SideL"){
			sideL3R = true;
		}
		if(transform.name == "3Right" && collider.gameObject.name == "SideR"){
			sideR3R = true;
		}
	}

	/// <summary>
	/// Clears the flag that OnTriggerStay sets, using the same name and tag rules.
	/// </summary>
	void OnTriggerExit (Collider collider){
		if(collider.transform.tag != "3"){
			return;
		}
		if(transform.name == "3Left" && collider.gameObject.name == "SideL"){
			sideL3L = false;
		}
		if(transform.name == "3Left" && collider.gameObject.name == "SideR"){
			sideR3L = false;
		}
		if(transform.name == "3Right" && collider.gameObject.name == "SideL"){
			sideL3R = false;
		}
		if(transform.name == "3Right" && collider.gameObject.name == "SideR"){
			sideR3R = false;
		}
	}
}
