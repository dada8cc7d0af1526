/*
 * Pauses and resumes play. Update turns a press of button p, or a Resume click flagged from OnGUI,
 * into a freeze of Time.timeScale and the four audio sources, or into their restart. While paused,
 * OnGUI stacks five buttons down the screen centre for resume, music toggle, restart, more and
 * main menu.
 */
using UnityEngine;

public class Pause : MonoBehaviour {

	/// <summary>
	/// Static, so Start resets them; k holds a press until the same Update acts on it, and resume
	/// holds a click until the next Update.
	/// </summary>
	public static bool pause, resume, k;
	public GameObject audio1, audio2, audio3, audioMusic;
	public Button p;
	public bool music = true;
	public Texture2D butResume, butResume_pressed, butMusicOn, butMusicOn_pressed, butMusicOff, butMusicOff_pressed;
	public Texture2D butRestart, butRestart_pressed, butMore, butMore_pressed, butMainMenu, butMainMenu_pressed;
	private GUIStyle stResume = new GUIStyle();
	private GUIStyle stMusicOn = new GUIStyle();
	private GUIStyle stMusicOff = new GUIStyle();
	private GUIStyle stRestart = new GUIStyle();
	private GUIStyle stMore = new GUIStyle();
	private GUIStyle stMainMenu = new GUIStyle();
    private float fX , fY, fWidth, fHeight;

	void Start () {
		pause = false;
		resume = false;
		k = false;
		stResume.active.background = butResume_pressed;
		stResume.hover.background = butResume;
		stResume.normal.background = butResume;
		stMusicOn.normal.background = butMusicOn;
		stMusicOn.active.background = butMusicOn_pressed;
		stMusicOff.normal.background = butMusicOff;
		stMusicOff.active.background = butMusicOff_pressed;
		stRestart.active.background = butRestart_pressed;
		stRestart.hover.background = butRestart;
		stRestart.normal.background = butRestart;
		stMore.active.background = butMore_pressed;
		stMore.hover.background = butMore;
		stMore.normal.background = butMore;
		stMainMenu.active.background = butMainMenu_pressed;
		stMainMenu.hover.background = butMainMenu;
		stMainMenu.normal.background = butMainMenu;
	}

	void Update () {
		fX = Screen.width / 2;
		fWidth = Screen.width / 3.6f;
		fHeight = Screen.height / 6.8f;
		

		// Presses while paused are ignored, so only the Resume button unpauses.
		if ((!pause) && p.IsDownPressed()) {
			k=true;
		}
		if (k || resume) {

			if (!pause) {
				Time.timeScale =0;
				audio1.audio.Pause();
				audio2.audio.Pause();
				audio3.audio.Pause();
				audioMusic.audio.Pause();
				pause = true;
				k=false;
			} else {
				Time.timeScale = 1;
				audio1.audio.Play();
				audio2.audio.Play();
				audio3.audio.Play();
				// The music flag only decides whether the music track restarts on resume; toggling
				// it while paused stops nothing.
				if (music)
					audioMusic.audio.Play ();
				pause = false;
				resume = false;
			}
		}
	
	}

	void OnGUI() {
		if (pause) {
			// Integer division: at 600 pixels high the first button starts at y 60, with fHeight
			// 88.2 and a 15-pixel gap, so the next one starts at 163.2.
			fY=Screen.height / 10;
			if (GUI.Button(new Rect(fX - fWidth / 2 , fY, fWidth, fHeight), string.Empty, stResume)) {
				resume = true;
			}

			fY+=fHeight + Screen.height / 40;
			if (!music && GUI.Button(new Rect(fX - fWidth / 2 , fY, fWidth, fHeight), string.Empty, stMusicOn)) {
				music = true;
			}
			if (music && GUI.Button(new Rect(fX - fWidth / 2 , fY, fWidth, fHeight), string.Empty, stMusicOff)) {
				music = false;
			}

			fY+=fHeight + Screen.height / 40;
			if (GUI.Button(new Rect(fX - fWidth / 2 , fY, fWidth, fHeight), string.Empty, stRestart)) {
				// timeScale is global and kept across scene loads, so it is set back to 1 before
				// leaving, or the new scene would stay frozen.
				Time.timeScale =1;
				Application.LoadLevel(BotControl.lvl + 3);
			}
			
			fY+=fHeight + Screen.height / 40;
			if (GUI.Button(new Rect(fX - fWidth / 2 , fY, fWidth, fHeight), string.Empty, stMore)) {
				Menu.loadDisplayAd ();
			}
			
			fY+=fHeight + Screen.height / 40;
			if (GUI.Button(new Rect(fX - fWidth / 2 , fY, fWidth, fHeight), string.Empty, stMainMenu)) {
				Time.timeScale =1;
				Application.LoadLevel(0);
			}

		}

	}

}
