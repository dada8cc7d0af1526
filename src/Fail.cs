/*
 * While VehicleControl.fail is set, shows a red centred failure message and, three seconds later,
 * loads scene BotControl.lvl + 3.
 */
using UnityEngine;

public class Fail : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// The text is cleared every frame, so the message disappears as soon as the flag drops.
		guiText.text = "";
		if(VehicleControl.fail){
			Vector3 pos = transform.position;
			pos.x = 0.5f;
			pos.y = 0.7f;
			transform.position = pos;
			guiText.anchor = TextAnchor.LowerCenter;
			guiText.alignment = TextAlignment.Center;
			guiText.fontSize = Screen.height/9;
			guiText.material.color = Color.red;
			guiText.text = "MISSION FAILED!";
			if(!IsInvoking("f")){
				Invoke("f", 3f);
			}
		}
	}

	void f(){
		Application.LoadLevel(BotControl.lvl + 3);
	}
}
