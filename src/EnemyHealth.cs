/*
 * Draws a top-centre health bar: an empty box sized from the screen at Start, filled in proportion
 * to FireWeapon.currentHP / maxHP, blue on level 1 and green on level 2.
 */
using UnityEngine;

public class EnemyHealth : MonoBehaviour {

	public Texture2D healthTexBlue;
	public Texture2D healthTexGreen;

	private float w;
	private float h;
	// Use this for initialization
	void Start () {
		w = Screen.width * 0.45f;
		h = Screen.height * 0.04f;
	}
	
	// Update is called once per frame
	void Update () {

	}

	void OnGUI(){
		GUI.Box(new Rect(Screen.width * 0.5f - w/2, Screen.height * 0.03f - h/2, w, h), "");
		if(BotControl.lvl == 1){
			// The fill width scales linearly, e.g. 40 of 100 HP fills 0.4 of w; other levels draw
			// only the box.
			GUI.DrawTexture(new Rect(Screen.width * 0.5f - w/2, Screen.height * 0.03f - h/2, w * FireWeapon.currentHP/FireWeapon.maxHP, h), healthTexBlue);
		}
		if(BotControl.lvl == 2){
			GUI.DrawTexture(new Rect(Screen.width * 0.5f - w/2, Screen.height * 0.03f - h/2, w * FireWeapon.currentHP/FireWeapon.maxHP, h), healthTexGreen);
		}

	}

}
