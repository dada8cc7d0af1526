/*
 * Drives a pursuing bot car once per frame by writing public static control values (accel, steer,
 * wheelAng, torque, back, stopLight). Update measures flat x-z distances from the bot and its
 * marker objects to the player and to the player's markers, then casts a ray toward the player. If
 * a curb blocks that ray, the bot steers around obstacles using two forward rays. Otherwise it
 * turns toward a target heading: either its bearing to the player, or the player's own heading
 * (offset when it is alongside). Trigger callbacks set the static flags that Update reads, so
 * every instance shares them.
 */
using UnityEngine;
public class PoliceBotAI2 : MonoBehaviour {

	private Vector3     pos;
	private Vector3		posF;
	private Vector3		posB;
	private Vector3     posL;
	private Vector3     posR;
	private Vector3     posPlayer;

	/// <summary>
	/// Steering magnitude from 0.05 to 1, with 1 as full lock. Obstacle rays give values between
	/// 0.1 and 1.
	/// </summary>
	public static float				wheelAng;
	public static bool				back;
	public static bool				stopLight;
	public static float 			torque;
	public static float             angle;
	public static float				angleNear;
	public static float 			steer;
	public static float				accel;
	public static float 			distance;
	/// <summary>
	/// Dead band in degrees around the target heading, inside which steer stays 0.
	/// </summary>
	private float					o=1f;
	private Vector3 					direction;
	private float 					forwardDistance;
	private float 					maxForwardDistance=45f;
	private float 					nearForwardDistance=20f;
	private float					distanceL;
	private float 					distanceR;
	private float					sideDistance=20f;
	private bool					hitL;
	private bool					hitR;
	private float					maxSpeed;
	/// <summary>
	/// Speed cap that is restored whenever backChase is set.
	/// </summary>
	private float					MaxSpeed=220f;
	public  GameObject				lazerR;
	public  GameObject				lazerL;
	public  GameObject				sideLazerL;
	public  GameObject				sideLazerR;
	public  GameObject				point;
	public	GameObject				sideR;
	public	GameObject				sideL;
	public static bool				chaseBrake;
	private bool					distanceIncrement;
	private float					pastDistance;
	public static bool				backChase;
	public static bool				stop;
	public static bool				limitF;
	public static bool				limitB;
	public static bool				limitF2;
	public static bool				limitB2;
	public static bool				carWall;
	public static Collider			ignored;
	public GameObject				cube;
	private float					LDistance;
	private float					RDistance;
	private float 					BDistance;
	private float 					FDistance;
	public GameObject				L;
	public GameObject				R;
	public GameObject				F;
	public GameObject				B;
	private float					chaseAngle=120f;
	private float 					forwardChaseAngle=90f;
	/// <summary>
	/// Heading difference in degrees below which a bot beside a CarWall starts chase-braking.
	/// </summary>
	private float					chaseBrakeAngle=8f;
	/// <summary>
	/// Degrees added to or taken from the player's heading when the bot is beside the player.
	/// </summary>
	private float					correctionAngle=15f;
	private float 					distanceF;
	private float 					distanceB;
	public GameObject				playerCar;
	private bool					noHit;
	public  static float			distanceLeft;
	public  static float 			distanceRight;
	// Use this for initialization
	void Start () {
		chaseBrake=false;
		backChase=true;
		carWall=false;
		// Starting with limitB2 true blocks the CarWall speed matching until a LimitB trigger is
		// exited.
		limitB2=true;
		ignored=cube.GetComponent<Collider>();
		stop=false;
	}
	// Update is called once per frame
	void Update () {
		posL=L.transform.position;
		posR=R.transform.position;
		// This reads last frame's distance, since distance is only recomputed further down.
		if(distance>100){
			backChase=true;
		}
		if(backChase){
			chaseBrake=false;
			maxSpeed=MaxSpeed;
		}
		// back2 here is also last frame's value. When not reversing, the bot throttles fully up to
		// maxSpeed and coasts above it.
		if(!OnTriggerSnow.back2){
			accel=0;
			if(BotControl2.speed<maxSpeed){
				accel=1;
			}
			torque=50;
		}
		if(chaseBrake){
			// Keeps the bot just behind the player's speed. With the player at 100, the cap
			// becomes 96 and the bot brakes once above 97.
			maxSpeed=VehicleControl.speed-4;
			if(BotControl2.speed>VehicleControl.speed-3){
				accel=-1;
			}
			torque=20;
			if(VehicleControl.accelPressed){
				torque=35;
			}
		}
		stop=false;
		// Stops a bot that is more than 30 units ahead of the player, not in backChase, and closer
		// to the player's front marker than its back. It brakes down to speed 10 and then coasts.
		if(!backChase && distance>30 && distanceB<distanceF && FDistance<BDistance){
			stop=true;
		}
		if(stop){
			accel=-1;
			if(BotControl2.speed<10){
				accel=0;
			}
		}
		stopLight=false;
		back=false;
		forwardDistance=maxForwardDistance;
		// Rear contacts latch reversing on. The clear test runs afterwards, so reversing ends in
		// the same frame if neither side contact is active or a front contact is.
		if(OnTriggerSnow.backL2||OnTriggerSnow.backR2){
			OnTriggerSnow.back2=true;
		}
		if((!OnTriggerSnow.left2&&!OnTriggerSnow.right2)||OnTriggerSnow.frontL2||OnTriggerSnow.frontR2){
			OnTriggerSnow.back2=false;
		}
		posB=B.transform.position;
		posF=F.transform.position;
		pos=transform.position;
		posPlayer=VehicleControl.carPosition;
		// Horizontal distance only; height differences are ignored.
		distance=Mathf.Sqrt((pos.x-posPlayer.x)*(pos.x-posPlayer.x)+(pos.z-posPlayer.z)*(pos.z-posPlayer.z));
		distanceB=Mathf.Sqrt((posB.x-posPlayer.x)*(posB.x-posPlayer.x)+(posB.z-posPlayer.z)*(posB.z-posPlayer.z));
		distanceF=Mathf.Sqrt((posF.x-posPlayer.x)*(posF.x-posPlayer.x)+(posF.z-posPlayer.z)*(posF.z-posPlayer.z));
		LDistance=Mathf.Sqrt((pos.x-VehicleControl.posL.x)*(pos.x-VehicleControl.posL.x)+(pos.z-VehicleControl.posL.z)*(pos.z-VehicleControl.posL.z));
		RDistance=Mathf.Sqrt((pos.x-VehicleControl.posR.x)*(pos.x-VehicleControl.posR.x)+(pos.z-VehicleControl.posR.z)*(pos.z-VehicleControl.posR.z));
		BDistance=Mathf.Sqrt((pos.x-VehicleControl.posB.x)*(pos.x-VehicleControl.posB.x)+(pos.z-VehicleControl.posB.z)*(pos.z-VehicleControl.posB.z));
		FDistance=Mathf.Sqrt((pos.x-VehicleControl.posF.x)*(pos.x-VehicleControl.posF.x)+(pos.z-VehicleControl.posF.z)*(pos.z-VehicleControl.posF.z));

		point.transform.LookAt(playerCar.transform);
		noHit=true;
		Ray ray=new Ray(point.transform.position,point.transform.forward);
		RaycastHit hit;
		// The ray stops at the player's distance, and only a Curb hit counts as blocked. Any other
		// hit leaves noHit true.
		if(Physics.Raycast(ray,out hit,distance)){
			if(hit.transform.tag=="Curb"){
				noHit=false;
			}
		}

		if(!chaseBrake){
			if(!noHit){
				hitL=false;
				hitR=false;
				steer=0;
				Ray ray3=new Ray(lazerL.transform.position,lazerL.transform.forward);
				RaycastHit hit3;
				if(Physics.Raycast(ray3,out hit3,forwardDistance)){
					if(hit3.transform.tag=="Curb"||hit3.transform.tag=="BotCar"){
						hitL=true;
						distanceL=hit3.distance;
						if(hit3.transform.tag=="BotCar"){
							// A bot car counts as twice as far as a curb at the same hit distance,
							// up to the ray's length, so curbs win when both rays fire.
							distanceL=Mathf.Min(distanceL*2,forwardDistance);
						}
					}
				}
				Ray ray4=new Ray(lazerR.transform.position,lazerR.transform.forward);
				RaycastHit hit4;
				if(Physics.Raycast(ray4,out hit4,forwardDistance)){
					if(hit4.transform.tag=="Curb"||hit4.transform.tag=="BotCar"){
						hitR=true;
						distanceR=hit4.distance;
						if(hit4.transform.tag=="BotCar"){
							distanceR=Mathf.Min(distanceR*2,forwardDistance);
						}
					}
				}
				if(hitL){
					steer=1;
					// Nearer hits turn harder. At 45 units the result is 0.1; at 9 units it is
					// 1-0.9*0.2=0.82.
					wheelAng=1-0.9f*(distanceL/maxForwardDistance);
				}
				if(hitR){
					steer=-1;
					wheelAng=1-0.9f*(distanceR/maxForwardDistance);
				}
				// With both rays hit, the bot turns away from the nearer one. Near-equal distances
				// cancel steer but keep the wheelAng from the right ray.
				if(hitL && hitR){
					steer=0;
					if(distanceL<distanceR){
						steer=1;
						wheelAng=1-0.9f*(distanceL/maxForwardDistance);
					}
					if(distanceL>distanceR){
						steer=-1;
						wheelAng=1-0.9f*(distanceR/maxForwardDistance);
					}
					if(Mathf.Abs(distanceL-distanceR)<.05f){
						steer=0;
					}
				}
				// && binds tighter than ||, so either side's outer flag without its inner one
				// forces full lock.
				if(Wall.sideL&&!Wall.sideL2||Wall.sideR&&!Wall.sideR2){
					steer=-1;
					wheelAng=1;
				}
				// While reversing, the steer signs flip so the car still backs away from the
				// nearer obstacle.
				if(OnTriggerSnow.back2){
					accel=-1;
					torque=30;
					stopLight=true;
					back=true;
					if(hitL){
						steer=-1;
						wheelAng=1-0.9f*(distanceL/forwardDistance);
					}
					if(hitR){
						steer=1;
						wheelAng=1-0.9f*(distanceR/forwardDistance);
					}
					if(hitL && hitR){
						steer=0;
						if(distanceL<distanceR){
							steer=-1;
							wheelAng=1-0.9f*(distanceL/forwardDistance);
						}
						if(distanceL>distanceR){
							steer=1;
							wheelAng=1-0.9f*(distanceR/forwardDistance);
						}
					}
					if(Wall.sideL&&!Wall.sideL2||Wall.sideR&&!Wall.sideR2){
						steer=1;
						wheelAng=1;
					}
				}
			}


			if(noHit){
				if(Side.sideL||Side.sideR||carWall){
					if(!back){
						if(!limitF2&&!limitB2){
							// Beside a CarWall only, the bot copies the player's heading and
							// speed. It chase-brakes once the headings match within 8 degrees,
							// with 0/360 wrap handled. For a bot at 5° and the player at 358°:
							// |358-360-5| = 7, which is below 8.
							if(!Side.sideL&&!Side.sideR&&carWall){
								angle=VehicleControl.carRotation;
								maxSpeed=VehicleControl.speed;
								if(transform.eulerAngles.y<90&&VehicleControl.carRotation>270){
									if(Mathf.Abs(VehicleControl.carRotation-360-transform.eulerAngles.y)<chaseBrakeAngle){
										chaseBrake=true;
									}
								}else if(transform.eulerAngles.y>270&&VehicleControl.carRotation<90){
									if(Mathf.Abs(VehicleControl.carRotation-transform.eulerAngles.y+360)<chaseBrakeAngle){
										chaseBrake=true;
									}
								}else{
									if(Mathf.Abs(VehicleControl.carRotation-transform.eulerAngles.y)<chaseBrakeAngle){
										chaseBrake=true;
									}
								}
							}
							// These run only while neither limitF2 nor limitB2 is set. They keep
							// the bot 2 below or above the player's speed.
							if(limitF){
								maxSpeed=VehicleControl.speed-2;
							}
							if(limitB){
								maxSpeed=VehicleControl.speed+2;
							}
						}
						// The target is the player's heading minus 15, wrapped into 0..360. A
						// heading of 10 gives 355.
						if(Side.sideR){
							maxSpeed=VehicleControl.speed+1;
							if(VehicleControl.carRotation>=correctionAngle){
								angle=VehicleControl.carRotation-correctionAngle;
							}else{
								angle=VehicleControl.carRotation-correctionAngle+360;
							}
						}
						// The target is the player's heading plus 15, wrapped. A heading of 350
						// gives 5.
						if(Side.sideL){
							maxSpeed=VehicleControl.speed+1;
							if(VehicleControl.carRotation<360-correctionAngle){
								angle=VehicleControl.carRotation+correctionAngle;
							}else{
								angle=VehicleControl.carRotation+correctionAngle-360;
							}
						}
					}
				}
				// Bearing from bot to player, measured clockwise from +z in the same 0..360 sense
				// as eulerAngles.y. An offset of dx=10, dz=10 gives 45; dx=-10, dz=10 gives 315.
				// If both offsets are 0, no case fires and the previous value remains.
				if(posPlayer.z>pos.z&&posPlayer.x>=pos.x){
					angleNear=Mathf.Atan((posPlayer.x-pos.x)/(posPlayer.z-pos.z))*180f/(Mathf.PI);
				}
				if(posPlayer.z<pos.z&&posPlayer.x>=pos.x){
					angleNear=180f-Mathf.Atan((posPlayer.x-pos.x)/(pos.z-posPlayer.z))*180f/(Mathf.PI);
				}
				if(posPlayer.z<pos.z&&posPlayer.x<=pos.x){
					angleNear=180+Mathf.Atan((pos.x-posPlayer.x)/(pos.z-posPlayer.z))*180f/(Mathf.PI);
				}
				if(posPlayer.z>pos.z&&posPlayer.x<=pos.x){
					angleNear=360-Mathf.Atan((pos.x-posPlayer.x)/(posPlayer.z-pos.z))*180f/(Mathf.PI);
				}
				if(posPlayer.z==pos.z&&posPlayer.x>pos.x){
					angleNear=90f;
				}
				if(posPlayer.z==pos.z&&posPlayer.x<pos.x){
					angleNear=270f;
				}
				// The bearing to the player is the steering target unless the side-wall logic
				// above set one in this frame.
				if(back||!(Side.sideL||Side.sideR||carWall&&!limitF2&&!limitB2)){
					angle=angleNear;
				}
				// Full lock by default. The value drops to 0.1 within 15 degrees of the target and
				// to 0.05 within 5. Each test adjusts by 360 when the two angles sit on opposite
				// sides of north.
				wheelAng=1;
				if(transform.eulerAngles.y<90&&angle>270){
					if(Mathf.Abs(angle-360-transform.eulerAngles.y)<15f){
						wheelAng=0.1f;
					}
				}else if(transform.eulerAngles.y>270&&angle<90){
					if(Mathf.Abs(angle-transform.eulerAngles.y+360)<15f){
						wheelAng=0.1f;
					}
				}else{
					if(Mathf.Abs(angle-transform.eulerAngles.y)<15f){
						wheelAng=0.1f;
					}
				}
				if(transform.eulerAngles.y<90&&angle>270){
					if(Mathf.Abs(angle-360-transform.eulerAngles.y)<5f){
						wheelAng=0.05f;
					}
				}else if(transform.eulerAngles.y>270&&angle<90){
					if(Mathf.Abs(angle-transform.eulerAngles.y+360)<5f){
						wheelAng=0.05f;
					}
				}else{
					if(Mathf.Abs(angle-transform.eulerAngles.y)<5f){
						wheelAng=0.05f;
					}
				}
				// Chooses the turn that reaches the target the short way. With angle 90: yaw 120
				// gives -1, yaw 60 gives 1, and yaw 90.5 falls inside the dead band and gives 0.
				if(!back){
					if(angle<=180f&&angle>=o){
						if(transform.eulerAngles.y<angle+180f&&transform.eulerAngles.y>angle+o){
							steer=-1;
						}else if(transform.eulerAngles.y>=angle+180f||transform.eulerAngles.y<angle-o){
							steer=1;
						}else{
							steer=0;
						}
					}
					if(angle>180&&angle<=360f-o){
						if(transform.eulerAngles.y>angle-180f&&transform.eulerAngles.y<angle-o){
							steer=1;
						}else if(transform.eulerAngles.y<=angle-180f||transform.eulerAngles.y>angle+o){
							steer=-1;
						}else{
							steer=0;
						}
					}
					// Targets within o of north are handled separately because angle±o would cross
					// 0/360.
					if(angle<o){
						steer=0;
						if(transform.eulerAngles.y<=180f+angle){
							if(transform.eulerAngles.y>angle+o){
								steer=-1;
							}
						}
						if(transform.eulerAngles.y>180f+angle){
							if(transform.eulerAngles.y<360f+angle-o){
								steer=1;
							}
						}
					}
					if(angle>360-o){
						steer=0;
						if(transform.eulerAngles.y>=angle-180f){
							if(transform.eulerAngles.y<angle-o){
								steer=1;
							}
						}
						if(transform.eulerAngles.y>angle+o-360f){
							if(transform.eulerAngles.y<angle-180f){
								steer=-1;
							}
						}
					}
				}
				// When reversing in line-of-sight mode, the bot backs up with steer chosen by
				// which of its side markers is nearer the player. This overrides the heading steer
				// above.
				if(OnTriggerSnow.back2){
					distanceLeft=Mathf.Sqrt((posL.x-posPlayer.x)*(posL.x-posPlayer.x)+(posL.z-posPlayer.z)*(posL.z-posPlayer.z));
					distanceRight=Mathf.Sqrt((posR.x-posPlayer.x)*(posR.x-posPlayer.x)+(posR.z-posPlayer.z)*(posR.z-posPlayer.z));
					accel=-1;
					torque=30;
					if(distanceLeft<distanceRight){
						steer=1;
					}else{
						steer=-1;
					}
					stopLight=true;
					back=true;
				}
			}
		}
		// Runs last, so a win zeroes throttle and steering over every earlier choice.
		if(Win.win){
			accel=0;
			steer=0;
		}
	}
	/// <summary>
	/// Triggers are matched by object name. BackTrigger and ForwardTrigger are not undone on exit,
	/// so backChase persists until the other trigger is entered or distance exceeds 100.
	/// </summary>
	void OnTriggerEnter(Collider collider){
		if(collider.transform.name=="BackTrigger"){
			backChase=true;
		}
		if(collider.transform.name=="ForwardTrigger"){
			backChase=false;
		}
		if(collider.transform.name=="LimitF"){
			limitF=true;
		}
		if(collider.transform.name=="LimitB"){
			limitB=true;
		}
		if(collider.transform.name=="LimitF2"){
			limitF2=true;
		}
		if(collider.transform.name=="LimitB2"){
			limitB2=true;
		}
		if(collider.transform.name=="CarWallL"){
			Side.sideL=true;
		}
		if(collider.transform.name=="CarWallR"){
			Side.sideR=true;
		}
		if(collider.transform.name=="CarWall"){
			carWall=true;
		}
	}
	void OnTriggerStay(Collider coll){
	}
	/// <summary>
	/// Leaving LimitF or LimitB also clears limitF2 or limitB2. No exit of the LimitF2 or LimitB2
	/// triggers is handled.
	/// </summary>
	void OnTriggerExit(Collider collider){
		if(collider.transform.name=="LimitF"){
			limitF=false;
			limitF2=false;
		}
		if(collider.transform.name=="LimitB"){
			limitB=false;
			limitB2=false;
		}
		if(collider.transform.name=="CarWallL"){
			Side.sideL=false;
		}
		if(collider.transform.name=="CarWallR"){
			Side.sideR=false;
		}
		if(collider.transform.name=="CarWall"){
			carWall=false;
		}
	}
	
}
