/*
 * Sets Win.win after ten one-second ticks while BotAI.distance * 0.8 rounds below 9 and
 * BotControl.speed is under 20; any frame failing this restarts the count at 10.
 */
using UnityEngine;

public class DistanceSnow : MonoBehaviour {

	public static bool near;
	public static float sec;

	void Start () {
		sec = 10f;
		near = false;
	}
	
	void Update () {
		if(near){
			if(!IsInvoking("b")){
				Invoke("b", 1f);
			}
		}
		if(!near){
			sec = 10f;
		}
		near = false;
		if(Mathf.Round(BotAI.distance*0.8f) < 9f && BotControl.speed < 20f){
			near = true;
		}
	}

	void b(){
		sec--;
		if(sec == 0){
			Win.win = true;
		}
	}
}
