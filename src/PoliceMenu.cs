/*
 * Draws the police side's mission menu on each GUI pass: a back button to the main menu, three
 * mission buttons, lock icons over missions not yet open and a title image. Start copies the
 * textures into the button styles, so it must run before the first OnGUI. A mission button writes
 * the level number into BotControl.lvl and loads scene 3, so the loading scene learns the level
 * from that static.
 */
using UnityEngine;

public class PoliceMenu: MonoBehaviour {

	public Texture2D mission1;
	public Texture2D mission2;
	public Texture2D mission3;
	public Texture2D back;
	public Texture2D backPressed;
	public Texture2D texLock;
	public Texture2D police;

	/// <summary>
	/// Only the normal background of each style is set, plus a pressed one for the back button.
	/// </summary>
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

	/// <summary>
	/// The gangster menu's layout for the police side: missions 1, 2, 3 are levels 1, 5, 3.
	/// </summary>
	void OnGUI(){
		// Each rect is centred on a screen fraction: at x 0.5 with width 0.27 on a screen 1280
		// wide, the rect starts at 640 - 172.8 = 467.2.
		if(GUI.Button(new Rect(Screen.width*0.5f - (Screen.width * 0.27f)/2, Screen.height*0.85f - (Screen.height * 0.16f)/2, Screen.width*0.27f, Screen.height * 0.16f), "", stBack)){
			// LoadLevel queues the change for the end of the frame, so the rest of this pass still
			// draws.
			Application.LoadLevel(0);
		}
		if(GUI.Button(new Rect(Screen.width*0.18f - (Screen.width * 0.28f)/2, Screen.height*0.3f - (Screen.height * 0.28f)/2, Screen.width*0.28f, Screen.height * 0.28f), "", stMission1)){
			BotControl.lvl = 1;
			Application.LoadLevel(3);
		}
		if(GUI.Button(new Rect(Screen.width*0.5f - (Screen.width * 0.28f)/2, Screen.height*0.3f - (Screen.height * 0.28f)/2, Screen.width*0.28f, Screen.height * 0.28f), "", stMission2)){
			// Mission 2 opens once policeEccess passes 1 and mission 3 once it passes 2; a tap on
			// a locked mission does nothing.
			if(Menu.policeEccess > 1){
				BotControl.lvl = 5;
				Application.LoadLevel(3);
			}
		}
		if(GUI.Button(new Rect(Screen.width*0.82f - (Screen.width * 0.28f)/2, Screen.height*0.3f - (Screen.height * 0.28f)/2, Screen.width*0.28f, Screen.height * 0.28f), "", stMission3)){
			if(Menu.policeEccess > 2){
				BotControl.lvl = 3;
				Application.LoadLevel(3);
			}
		}

		// The lock tests mirror the unlock tests, so a lock covers exactly the missions whose
		// buttons do nothing; its size comes from the width, so it keeps its shape.
		if(Menu.policeEccess < 2)
			GUI.DrawTexture(new Rect(Screen.width*0.5f - (Screen.width * 0.10f)/2, Screen.height*0.3f - (Screen.width * 0.105f)/2, Screen.width*0.1f, Screen.width * 0.105f), texLock);
		if(Menu.policeEccess < 3)
			GUI.DrawTexture(new Rect(Screen.width*0.82f - (Screen.width * 0.10f)/2, Screen.height*0.3f - (Screen.width * 0.105f)/2, Screen.width*0.1f, Screen.width * 0.105f), texLock);

		GUI.DrawTexture(new Rect(Screen.width*0.5f - (Screen.width * 0.48f)/2, Screen.height*0.08f - (Screen.height * 0.12f)/2, Screen.width*0.48f, Screen.height * 0.12f), police);
	}
}
