using UnityEngine;

/// <summary>
/// Mission countdown shown beside the timer icon that Buttons draws. It counts game time, so it
/// stops while paused, and stops once the mission is won or failed. At 0 a gangster level (2, 4,
/// 6) is won and a police level (1, 3, 5) is failed.
/// </summary>
public class Timer : MonoBehaviour {

	public float seconds = 60;
	private float y;

	void Start () {
		// The icon's centre height from Buttons, turned into a GUIText height from the bottom.
		y = 0.9f;
		if(BotControl.lvl == 3 || BotControl.lvl == 4){
			y = 0.94f;
		}
	}

	void Update () {
		if(!Win.win && !VehicleControl.fail && seconds > 0){
			seconds -= Time.deltaTime;
			if(seconds <= 0){
				seconds = 0;
				if(BotControl.lvl == 2 || BotControl.lvl == 4 || BotControl.lvl == 6){
					Win.win = true;
				}
				if(BotControl.lvl == 1 || BotControl.lvl == 3 || BotControl.lvl == 5){
					VehicleControl.fail = true;
				}
			}
		}

		Vector3 posGUI = transform.position;
		posGUI.x = 0.25f + 0.1f * Screen.height / Screen.width;
		posGUI.y = y;
		transform.position = posGUI;
		guiText.anchor = TextAnchor.MiddleLeft;
		guiText.fontSize = Screen.height/12;
		guiText.text = Mathf.Ceil(seconds) + "";
	}
}
