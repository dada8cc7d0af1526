/*
 * Draws HUD controls with immediate-mode GUI: a view button that increments
 * VehicleCamera.switchCam, a tilt button that toggles VehicleControl.sw between 0 and 1, and a
 * timer icon placed according to the level.
 */
using UnityEngine;

public class Buttons: MonoBehaviour {

	public Texture2D pause;
	public Texture2D pausePr;
	public Texture2D gear;
	public Texture2D gearPr;
	public Texture2D view;
	public Texture2D viewPr;
	public Texture2D backView;
	public Texture2D backViewPr;
	public Texture2D tilt;
	public Texture2D timerTex;

	private GUIStyle stPause = new GUIStyle();
	private GUIStyle stGear = new GUIStyle();
	private GUIStyle stView = new GUIStyle();
	private GUIStyle stBackView = new GUIStyle();
	private GUIStyle stTilt = new GUIStyle();

	/// <summary>
	/// This is the vertical screen fraction for the timer icon: 0.1 on levels 1, 2, 5 and 6 and
	/// 0.06 on levels 3 and 4. Any other level leaves it at 0, which places the icon half above the
	/// top edge.
	/// </summary>
	private float y;
	
	void Start () {
		stPause.normal.background = pause;
		stPause.active.background = pausePr;
		stView.normal.background = view;
		stView.active.background = viewPr;
		stTilt.normal.background = tilt;
		if(BotControl.lvl == 1 || BotControl.lvl == 2 || BotControl.lvl == 5 || BotControl.lvl == 6){
			y = 0.1f;
		}
		if(BotControl.lvl == 3 || BotControl.lvl == 4){
			y = 0.06f;
		}
	}
	
	void Update () {
		
	}

	void OnGUI(){
		
		// The buttons are square, sized from the screen width, and centred on their point by
		// subtracting half the size.
		if(GUI.Button(new Rect(Screen.width*0.92f - (Screen.width * 0.1f)/2, Screen.height*0.22f - (Screen.width * 0.1f)/2, Screen.width*0.1f, Screen.width * 0.1f), "", stView)){
			VehicleCamera.switchCam++;
		}

		if(GUI.Button(new Rect(Screen.width*0.06f - (Screen.width * 0.1f)/2, Screen.height*0.32f - (Screen.width * 0.1f)/2, Screen.width*0.1f, Screen.width * 0.1f), "", stTilt)){
			VehicleControl.sw++;
			// sw cycles 0, 1, 0, because reaching 2 resets it.
			if(VehicleControl.sw == 2){
				VehicleControl.sw = 0;
			}
		}

		GUI.DrawTexture(new Rect(Screen.width * 0.25f, Screen.height*y - (Screen.height*0.08f)/2, Screen.height*0.08f, Screen.height*0.08f), timerTex);

	}
}
