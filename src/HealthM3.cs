/*
 * Holds a shared currentHP that is reset to 100 at Start and draws it as a top-centre bar, blue on
 * level 5 and green on level 6; any other level shows only the empty box.
 */
using UnityEngine;
  
public class HealthM3 : MonoBehaviour {
	
	public static float currentHP;
	public Texture2D healthTexGreen;
	public Texture2D healthTexBlue;
	
	private float w;
	private float h;
	private float maxHP = 100;
	
	void Start () {
		currentHP = maxHP;
		w = Screen.width * 0.45f;
		h = Screen.height * 0.04f;
	}
	
	void Update () {
		
	}
	
	void OnGUI(){
		GUI.Box(new Rect(Screen.width * 0.5f - w/2, Screen.height * 0.03f - h/2, w, h), "");
		if(BotControl.lvl == 5){
			// The fill width is w * currentHP / 100, e.g. 25 HP fills a quarter of the box.
			GUI.DrawTexture(new Rect(Screen.width * 0.5f - w/2, Screen.height * 0.03f - h/2, w * currentHP/maxHP, h), healthTexBlue);
			
		}
		if(BotControl.lvl == 6){
			GUI.DrawTexture(new Rect(Screen.width * 0.5f - w/2, Screen.height * 0.03f - h/2, w * currentHP/maxHP, h), healthTexGreen);
		}
		
	}
	
}
