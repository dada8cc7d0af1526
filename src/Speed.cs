using UnityEngine;

public class Speed : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {


		Vector3 posGUI = transform.position;
		
		// These are viewport coordinates for a GUIText: the right edge and near the top of the
		// screen. The value is reapplied every frame.
		posGUI.x = 0.98f;
		posGUI.y = 0.9f;
		posGUI.z = 1;
		
		transform.position = posGUI;
		
		guiText.anchor = TextAnchor.LowerRight;
		guiText.alignment = TextAlignment.Right;
		guiText.fontSize = Screen.height/12;
		guiText.material.color = Color.white;
		// The displayed value is the speed scaled by 0.7 and rounded. For example, 100 shows as 70
		// KM/H.
		guiText.text = Mathf.Round(VehicleControl.speed*0.7f)+" KM/H";


	}
}
