/*
 * Scales each GUIText font to the screen height by object name, and keeps the TypeMissions label
 * matching Menu.type every frame.
 */
using UnityEngine;

public class MenuTexts : MonoBehaviour {

	void Start () {
		if (transform.name == "SelectText"){
			// Integer division: a 600-pixel screen gives size 60.
			guiText.fontSize = Screen.height / 10;
		}
		
		if (transform.name == "TypeMissions"){
			guiText.fontSize = Screen.height / 11;
		}
		
		if (transform.name == "Text"){
			guiText.fontSize = Screen.height / 11;
		}
	}
	
	void Update () {
		if (transform.name == "TypeMissions"){
			if (Menu.type==1){
				guiText.text = "Police missions";
			}
			
			if (Menu.type==2){
				guiText.text = "Gangster missions";
			}
		}
	}
}
