/*
 * Sets VehicleControl.fail after ten one-second ticks while any of three police bots' distance *
 * 0.8 rounds below 15 and VehicleControl.speed is under 60.
 */
using UnityEngine;

public class DistanceSnow1 : MonoBehaviour {
	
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
		if(Mathf.Round(PoliceBotAI1.distance*0.8f) < 15f || Mathf.Round(PoliceBotAI2.distance*0.8f) < 15f || Mathf.Round(PoliceBotAI3.distance*0.8f) < 15f){
			if(VehicleControl.speed < 60f){
				near = true;
			}
		}
	}
	
	/// <summary>
	/// sec starts at 10 and drops by whole steps, so it reaches exactly 0 on the tenth tick.
	/// </summary>
	void b(){
		sec--;
		if(sec == 0){
			VehicleControl.fail = true;
		}
	}
}
