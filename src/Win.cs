/*
 * Shows a completion message once the static win flag is set, raises and saves Menu.policeEccess
 * or Menu.gangsterEccess for certain BotControl.lvl values, then loads scene 1 or 2 after five
 * seconds.
 */
using UnityEngine;

public class Win : MonoBehaviour {
	
	public static bool win;
	// Use this for initialization
	void Start () {
		win = false;
		guiText.text = string.Empty;
		guiText.fontSize = Screen.height/11;
	}
	
	// Update is called once per frame
	void Update () {
		if(win){
			guiText.text = "MISSION COMPLETED!";
			if(BotControl.lvl == 1){
				// The value is only ever raised, so with policeEccess at 3, winning level 1 leaves
				// it at 3.
				if(Menu.policeEccess<2){
					Menu.policeEccess = 2;
				}
				PlayerPrefs.SetInt("pEccess",Menu.policeEccess);
				PlayerPrefs.Save();
			}
			if(BotControl.lvl == 5){
				if(Menu.policeEccess<3){
					Menu.policeEccess = 3;
				}
				PlayerPrefs.SetInt("pEccess",Menu.policeEccess);
				PlayerPrefs.Save();
			}
			if(BotControl.lvl == 6){
				if(Menu.gangsterEccess<2){
					Menu.gangsterEccess = 2;
				}
				PlayerPrefs.SetInt("gEccess",Menu.gangsterEccess);
				PlayerPrefs.Save();
			}
			if(BotControl.lvl == 4){
				if(Menu.gangsterEccess<3){
					Menu.gangsterEccess = 3;
				}
				PlayerPrefs.SetInt("gEccess",Menu.gangsterEccess);
				PlayerPrefs.Save();
			}
			// Update runs every frame while win is true, so this check schedules f only once.
			if(!IsInvoking("f"))
				Invoke("f",5);	
		}
	}
	
	void f(){
		// Levels 1, 3 and 5 load scene 1, levels 2, 4 and 6 load scene 2, and any other level
		// loads nothing.
		if(BotControl.lvl == 1 || BotControl.lvl == 3 || BotControl.lvl == 5){
			Application.LoadLevel(1);
		}
		if(BotControl.lvl == 2 || BotControl.lvl == 4 || BotControl.lvl == 6){
			Application.LoadLevel(2);
		}
	}
}
