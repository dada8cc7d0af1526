/*
 * Drives the mode-select menu, where a static type picks police (1) or gangster (2), decides which
 * preview object is active and which scene the next button loads. Start restores that view and two
 * stored values from PlayerPrefs, then skins the buttons and starts the ad session. OnGUI redraws
 * every button on each GUI event, sizing them as fractions of the screen. loadDisplayAd rotates
 * display ads through three section IDs using a counter kept in PlayerPrefs.
 */
using UnityEngine;

public class Menu : MonoBehaviour {

	public GameObject car, police;
	private GUIStyle stExit = new GUIStyle();
	private GUIStyle stMore = new GUIStyle();
	private GUIStyle stNextMenu = new GUIStyle();
	private GUIStyle stNext = new GUIStyle();
	private GUIStyle stNextActive = new GUIStyle();
	private GUIStyle stPrev = new GUIStyle();
	private GUIStyle stPrevActive = new GUIStyle();
	/// <summary>
	/// Static, so it survives scene loads; it starts at 1 and Start overwrites it only when
	/// PlayerPrefs holds the key.
	/// </summary>
	public static int policeEccess = 1;
	public static int gangsterEccess = 1;
	private float u;
	/// <summary>
	/// Static, so coming back to this scene keeps the last chosen mode; Start and the arrow buttons
	/// read it to pick the shown object.
	/// </summary>
	public static int type =  1;
	public Texture2D butExit, butExitPressed, butMore, butMorePressed, butNextMenu, butNextMenuPressed;
	public Texture2D butNext, butPrev, butNextActive, butPrevActive;
	public Texture2D texSelect, texGangster, texPolice;

	void Start () {
		if (type==1){
			police.SetActive(true);
			car.SetActive(false);
		}
		if (type==2){
			police.SetActive(false);
			car.SetActive(true);
		}
		if (PlayerPrefs.HasKey("pEccess")){
			policeEccess=PlayerPrefs.GetInt("pEccess");
		}
		if (PlayerPrefs.HasKey("gEccess")){
			gangsterEccess=PlayerPrefs.GetInt("gEccess");
		}
		
		stExit.normal.background = butExit;
		stExit.active.background = butExitPressed;
		stMore.normal.background = butMore;
		stMore.active.background = butMorePressed;
		stNextMenu.normal.background = butNextMenu;
		stNextMenu.active.background = butNextMenuPressed;
		stNext.normal.background = butNext;
		stNextActive.normal.background = butNextActive;
		stPrev.normal.background = butPrev;
		stPrevActive.normal.background = butPrevActive;

		// Subscribing before the session starts means a module failure falls back to
		// loadDisplayAd.
		AppTrackerAndroid.onModuleFailedEvent += onModuleFailedEvent;
		AppTrackerAndroid.startSession("YOUR_APPTRACKER_API_KEY");

	}
	
	void Update () {
	
	}

	void OnGUI () {
	
		// Each rect centres a button 27% of the screen wide and 16% high on a point; at 1000x600
		// this one sits at x 15, y 372, size 270x96.
		if (GUI.Button(new Rect(Screen.width * 0.15f - Screen.width * 0.27f / 2, Screen.height * 0.7f - Screen.height * 0.16f / 2, Screen.width * 0.27f, Screen.height * 0.16f),string.Empty, stMore)){	
			loadDisplayAd();
		}
		
		// Same size, but 0.2 of the screen height lower, so at 600 pixels high it starts at y 492.
		if (GUI.Button(new Rect(Screen.width * 0.15f - Screen.width * 0.27f / 2, Screen.height * 0.7f - Screen.height * 0.16f / 2 + 0.2f*Screen.height, Screen.width * 0.27f, Screen.height * 0.16f),string.Empty, stExit)){
			Application.Quit();
		}
		
		if (GUI.Button(new Rect(Screen.width * 0.85f - Screen.width * 0.27f / 2, Screen.height * 0.87f - Screen.height * 0.16f / 2, Screen.width * 0.27f, Screen.height * 0.16f),string.Empty, stNextMenu)){
			// Type 1 loads scene 1 and type 2 loads scene 2; loadDisplayAd is static, so it needs
			// nothing from this object.
			if (type==1){
				Application.LoadLevel(1);
				loadDisplayAd();
			}
			if (type==2){
				Application.LoadLevel(2);
				loadDisplayAd();
			}
		}
		
		// Each arrow has an inactive and an active skin; only the active one, drawn when a switch
		// is possible, changes type.
		if (type==1 && GUI.Button(new Rect(Screen.width * 0.2f - Screen.width * 0.15f / 2, Screen.height * 0.4f - Screen.height * 0.28f / 2, Screen.width * 0.15f, Screen.height * 0.28f),string.Empty, stPrev)){	
		}
		
		if (type==2 && GUI.Button(new Rect(Screen.width * 0.2f - Screen.width * 0.15f / 2, Screen.height * 0.4f - Screen.height * 0.28f / 2, Screen.width * 0.15f, Screen.height * 0.28f),string.Empty, stPrevActive)){	
			type=1;
			police.SetActive(true);
			car.SetActive(false);
		}
		
		if (type==2 && GUI.Button(new Rect(Screen.width * 0.8f - Screen.width * 0.15f / 2, Screen.height * 0.4f - Screen.height * 0.28f / 2, Screen.width * 0.15f, Screen.height * 0.28f),string.Empty, stNext)){	
		}
		
		if (type==1 && GUI.Button(new Rect(Screen.width * 0.8f - Screen.width * 0.15f / 2, Screen.height * 0.4f - Screen.height * 0.28f / 2, Screen.width * 0.15f, Screen.height * 0.28f),string.Empty, stNextActive)){	
			type=2;
			police.SetActive(false);
			car.SetActive(true);
		}
		
		GUI.DrawTexture(new Rect(Screen.width * 0.5f - Screen.width / 2, Screen.height * 0.1f - Screen.height * 0.1f/2,Screen.width, Screen.height * 0.1f), texSelect);
		
		if (type==1){
			GUI.DrawTexture(new Rect(Screen.width * 0.5f - Screen.width * 0.43f / 2, Screen.height * 0.8f - Screen.height * 0.1f/2,Screen.width * 0.43f, Screen.height * 0.1f), texPolice);
		}
		
		if (type==2){
			GUI.DrawTexture(new Rect(Screen.width * 0.5f - Screen.width * 0.44f / 2, Screen.height * 0.8f - Screen.height * 0.1f/2,Screen.width * 0.44f, Screen.height * 0.1f), texGangster);
		}
		
		
		
	}

	void onModuleFailedEvent (){
		loadDisplayAd();
	}
	public static void loadDisplayAd ()
	{
		// The stored counter cycles 1, 2, 3, 1, picking one section ID per call, and starts at 1
		// when no key exists; a stored value outside 1 to 3 matches no case, so no ad loads and
		// the counter never advances.
		int n;
		if (PlayerPrefs.HasKey("Leadbolt")) {
			n = PlayerPrefs.GetInt ("Leadbolt");
		} else {
			n = 1;
		}
		switch (n) {
		case 1:
			AdController.initAdWithSectionId ("YOUR_SECTION_ID_1", AdController.TYPE_DISPLAY);      
			AdController.loadAdToCache ();       
			AdController.loadAd ();
			PlayerPrefs.SetInt ("Leadbolt", 2);
			break;
		
		case 2:
			AdController.initAdWithSectionId ("YOUR_SECTION_ID_2", AdController.TYPE_DISPLAY);      
			AdController.loadAdToCache ();       
			AdController.loadAd ();
			PlayerPrefs.SetInt ("Leadbolt", 3);
			break;
		case 3:
			AdController.initAdWithSectionId ("YOUR_SECTION_ID_3", AdController.TYPE_DISPLAY);      
			AdController.loadAdToCache ();       
			AdController.loadAd ();
			PlayerPrefs.SetInt ("Leadbolt", 1);
			break;

		}
	}
}
