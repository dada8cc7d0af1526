/*
 * Mission selection screen: the back button loads scene 0, and each of the three mission buttons
 * sets BotControl.lvl and loads scene 3. Mission 1 is always available. Missions 2 and 3 respond
 * only when Menu.gangsterEccess exceeds 1 and 2 respectively, and a lock icon is drawn over each
 * one that is locked, using the same thresholds.
 */
using UnityEngine;

public class GangsterMenu: MonoBehaviour {

	public Texture2D mission1;
	public Texture2D mission2;
	public Texture2D mission3;
	public Texture2D back;
	public Texture2D backPressed;
	public Texture2D texLock;
	public Texture2D gangster;

	private GUIStyle stMission1 = new GUIStyle();
	private GUIStyle stMission2 = new GUIStyle();
	private GUIStyle stMission3 = new GUIStyle();
	private GUIStyle stBack = new GUIStyle();
	
	void Start () {
		stMission1.normal.background = mission1;
		stMission2.normal.background = mission2;
		stMission3.normal.background = mission3;
		stBack.normal.background = back;
		stBack.active.background = backPressed;
	}
	
	void Update () {
		
	}

	void OnGUI(){
		// Each button is positioned by its centre as a screen fraction, offset by half its size.
		if(GUI.Button(new Rect(Screen.width*0.5f - (Screen.width * 0.27f)/2, Screen.height*0.85f - (Screen.height * 0.16f)/2, Screen.width*0.27f, Screen.height * 0.16f), "", stBack)){
			Application.LoadLevel(0);
		}
		// The three missions map to levels 6, 4 and 2 in that order; all load scene 3, so only
		// BotControl.lvl differs between them.
		if(GUI.Button(new Rect(Screen.width*0.18f - (Screen.width * 0.28f)/2, Screen.height*0.3f - (Screen.height * 0.28f)/2, Screen.width*0.28f, Screen.height * 0.28f), "", stMission1)){
			BotControl.lvl = 6;
			Application.LoadLevel(3);
		}
		if(GUI.Button(new Rect(Screen.width*0.5f - (Screen.width * 0.28f)/2, Screen.height*0.3f - (Screen.height * 0.28f)/2, Screen.width*0.28f, Screen.height * 0.28f), "", stMission2)){
			if(Menu.gangsterEccess > 1){
				BotControl.lvl = 4;
				Application.LoadLevel(3);
			}
		}
		if(GUI.Button(new Rect(Screen.width*0.82f - (Screen.width * 0.28f)/2, Screen.height*0.3f - (Screen.height * 0.28f)/2, Screen.width*0.28f, Screen.height * 0.28f), "", stMission3)){
			if(Menu.gangsterEccess > 2){
				BotControl.lvl = 2;
				Application.LoadLevel(3);
			}

		}

		// The lock thresholds match the click checks: a value of 2, for example, unlocks mission 2
		// only. The icon is sized from screen width in both dimensions, so it keeps its shape on
		// any aspect ratio.
		if(Menu.gangsterEccess < 2)
			GUI.DrawTexture(new Rect(Screen.width*0.5f - (Screen.width * 0.10f)/2, Screen.height*0.3f - (Screen.width * 0.105f)/2, Screen.width*0.1f, Screen.width * 0.105f), texLock);
		if(Menu.gangsterEccess < 3)
			GUI.DrawTexture(new Rect(Screen.width*0.82f - (Screen.width * 0.10f)/2, Screen.height*0.3f - (Screen.width * 0.105f)/2, Screen.width*0.1f, Screen.width * 0.105f), texLock);

		// The header texture is drawn last in OnGUI, so it sits above everything drawn before it.
		GUI.DrawTexture(new Rect(Screen.width*0.5f - (Screen.width * 0.48f)/2, Screen.height*0.08f - (Screen.height * 0.12f)/2, Screen.width*0.48f, Screen.height * 0.12f), gangster);
	}
}
