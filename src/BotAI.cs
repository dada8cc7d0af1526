/*
 * Computes throttle, torque, steering and reverse decisions for a computer-driven car each frame
 * and publishes them through static fields that a separate vehicle controller reads. Update
 * measures flat-ground distances from the bot and its marker objects to the player car, picks a
 * speed cap, then casts two forward rays and veers away from curbs. A reverse mode, held in the
 * shared OnTriggerMission3.back flag, overrides throttle and steering. The trigger callbacks track
 * which touch zones the bot overlaps, and a win zeroes throttle and steering last, so it overrides
 * every earlier decision.
 */
using UnityEngine;

public class BotAI : MonoBehaviour
{
	private Vector3 pos;
	private Vector3 posF1;
	private Vector3 posF2;
	private Vector3 posB;
	private Vector3 posR;
	private Vector3 posL;
	private Vector3 posPlayer;
	public static float wheelAng;
	public static bool back;
	public static bool stopLight;
	public static float torque;
	public static float steer;
	public static float accel;
	public static float distance;
	private float distanceL;
	private float distanceR;
	private bool hitL, hitR;
	private bool carHitL, carHitR;

	private float maxSpeed;
	private float MaxSpeed = 140;
	private float MaxSpeedFar = 110;

	public GameObject lazerR;
	public GameObject lazerL;
	float o = 1;
	float forwardDistance = 45;

	public static Collider ignored;
	public GameObject cube;

	void Start(){
		ignored = cube.GetComponent<Collider> ();

	}
	void Update(){
		// Throttle is only recomputed while not reversing. The check reads maxSpeed from the
		// previous frame because maxSpeed is reassigned further down, so on the first frame
		// maxSpeed is 0 and accel stays 0.
		if (!OnTriggerMission3.back) {
			accel = 0;
			if(BotControl.speed < maxSpeed){
				accel = 1;
			}
			torque = 45;
		}
		stopLight = false;
		back = false;
		pos = transform.position;
		posPlayer = VehicleControl.carPosition;
		posL = L.transform.position;
		posR = R.transform.position;
		posB = B.transform.position;
		posF1 = F1.transform.position;
		posF2 = F2.transform.position;
		
		// Distances use only x and z, ignoring height. Later code compares the F1 and F2 marker
		// distances with the B marker distance to tell whether the player is ahead of or behind
		// the bot.
		distance = Mathf.Sqrt ((pos.x - posPlayer.x) * (pos.x - posPlayer.x) + (pos.z - posPlayer.z) * (pos.z - posPlayer.z));
		lDistance = Mathf.Sqrt ((posL.x - posPlayer.x) * (posL.x - posPlayer.x) + (posL.z - posPlayer.z) * (posL.z - posPlayer.z));
		rDistance = Mathf.Sqrt ((posR.x - posPlayer.x) * (posR.x - posPlayer.x) + (posR.z - posPlayer .z) * (posR.z - posPlayer.z));
		bDistance = Mathf.Sqrt ((posB.x - posPlayer.x) * (posB.x - posPlayer.x) + (posB.z - posPlayer.z) * (posB.z - posPlayer.z));
		f1Distance = Mathf.Sqrt ((posF1.x - posPlayer.x) * (posF1.x - posPlayer.x) + (posF1.z - posPlayer.z) * (posF1.z - posPlayer.z));
		f2Distance = Mathf.Sqrt ((posF2.x - posPlayer.x) * (posF2.x - posPlayer.x) + (posF2.z - posPlayer.z) * (posF2.z - posPlayer.z));
		maxSpeed = MaxSpeed;
		// Beyond 100 units from the player the speed cap drops from 140 to 110.
		if (distance > 100) {
			maxSpeed = MaxSpeedFar;
			
		}
		hitL = false;
		hitR = false;
		carHitL = false;
		carHitR = false;
		steer = 0;
		
		
		RaycastHit hit;
		Ray rayL = new Ray(lazerL.transform.position, lazerL.transform.forward + new Vector3(0, 0, 0));
		if (Physics.Raycast(rayL, out hit, forwardDistance)) {
			// Only colliders tagged Curb count. distanceL is not reset each frame, so it keeps its
			// last hit value when the ray misses.
			if(hit.transform.tag == "Curb"){
				hitL = true;
				if(hit.transform.name == "PlayerCar"){
					carHitL = true;}
				distanceL = hit.distance;
			}
		}
		Ray rayR = new Ray(lazerR.transform.position, lazerR.transform.forward + new Vector3(0, 0, 0));
		if ((Physics.Raycast(rayR, out hit, forwardDistance))) {
			if(hit.transform.tag == "Curb"){
				hitR = true;
				if(hit.transform.name == "PlayerCar"){
					carHitR = true;}
				distanceR = hit.distance;
			}
		}
		if (hitL) {
			steer = 1;
			// wheelAng falls linearly with hit distance. At 9 units it is 1 - 0.98 * (9 / 45) =
			// 0.804, and at the full 45 units it is 0.02.
			wheelAng = 1 - 0.98f * (distanceL / forwardDistance);}
		if (hitR) {
			steer = -1;
			wheelAng = 1 - 0.98f * (distanceR / forwardDistance);}
		// When both rays hit, the nearer hit picks the sign, the same way a single hit does. Hits
		// within 0.05 of each other cancel steering, while wheelAng keeps whichever value was set
		// last.
		if (hitL && hitR) {
			steer = 0;
			if(distanceL<distanceR){
				steer = 1;
				wheelAng = 1 - 0.98f * (distanceL / forwardDistance);
			}
			if(distanceL>distanceR){
				steer = -1;
				wheelAng = 1 - 0.98f * (distanceR / forwardDistance);
			}
			if(Mathf.Abs(distanceL-distanceR)<0.05f){
				steer = 0;
			}
		}
		// && binds tighter than ||, so the 40-unit limit applies only to the player-ahead test and
		// not to the four back flags. Reverse is not entered while rightB or leftB is set.
		if (OnTriggerMission3.backL || OnTriggerMission3.backR || VehicleControl.backL || VehicleControl.backR ||
		    (f1Distance < bDistance || f2Distance < bDistance) && distance < 40) {
			if(!OnTriggerMission3.rightB && !OnTriggerMission3.leftB){
				OnTriggerMission3.back = true;}}
		// The clear test runs after the set test, so when both hold in the same frame the bot does
		// not reverse.
		if (!OnTriggerMission3.left && !OnTriggerMission3.right && (f1Distance > bDistance && f2Distance > bDistance) ||
		    (OnTriggerMission3.frontL || OnTriggerMission3.frontR)) {
			OnTriggerMission3.back = false;}
		if (OnTriggerMission3.back) {
			accel = -1;
			torque = 25;
			stopLight = true;		
			back = true;
			// Reverse steering first comes from the curb ray distances. It is overridden by the
			// side markers when the player is ahead, and zeroed while any touch zone of either car
			// is touched.
			if (distanceL > distanceR) {
				steer = 1;}
			else {
				steer = -1;}
			if (f1Distance < bDistance || f2Distance < bDistance ) {
				if(lDistance < rDistance){
					steer = -1;}
				else{
					steer = 1;}}
			if(VehicleControl.touchBL || VehicleControl.touchBR || VehicleControl.touchFL || VehicleControl.touchFR
			   || touchBL || touchBR || touchFL || touchFR){
				steer = 0;}
		}
		if (Win.win) {
			accel = 0; steer = 0;}
		
	}
	private bool touchBL, touchBR, touchFL, touchFR;
	/// <summary>
	/// Flags are set on entering and cleared on leaving a collider of the matching name, so they
	/// mirror the current overlap.
	/// </summary>
	private void OnTriggerEnter(Collider collider){
		if(collider.transform.name == "TouchBL"){ touchBL = true;}
		if(collider.transform.name == "TouchBR"){ touchBR = true;}
		if(collider.transform.name == "TouchFL"){ touchFL = true;}
		if(collider.transform.name == "TouchFR"){ touchFR = true;}
	}
	private void OnTriggerExit(Collider collider){
		if(collider.transform.name == "TouchBL"){ touchBL = false;}
		if(collider.transform.name == "TouchBR"){ touchBR = false;}
		if(collider.transform.name == "TouchFL"){ touchFL = false;}
		if(collider.transform.name == "TouchFR"){ touchFR = false;}
	}

	public GameObject L, R, F1, F2, B;
	private float lDistance, rDistance, bDistance, f1Distance, f2Distance;
}
