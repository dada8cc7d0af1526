/*
 * Drives an AI car by writing public static control values (accel, steer, wheelAng, torque and the
 * light flags) instead of moving its body directly. Update reads trigger flags from
 * OnTriggerMission3 and VehicleControl to choose between driving forward and reversing. It casts
 * two forward rays to steer away from curbs and measures distance and relative speed to the player
 * in the XZ plane. OnTriggerEnter picks random or forced turns at named junction triggers, and
 * CancelTurn clears them about a second later through Invoke.
 */
using UnityEngine;
using System;

public class BotMission3: MonoBehaviour {

    private float forwardDistance = 45f;																						// distance to detect obstacles 
    private Vector3 pos; 																										// current position
    private Vector3 posPlayer;																									// Bandito position
    public static float wheelAng;																								// wheel angle   
    public static bool back;																									// Player back lights
    public static bool stopLight;																								// Police stop lights
    public static float torque;																									// wheel torque
    public static float steer;																									// steer value -1 .. 1
    public static float accel;																									// acceleration -1 .. 1
    public static float distance;																								// distance from Player
    private float MaxSpeed = 190f;																								// Max speed
    private float MaxTurnSpeed = 120f;																							// Max turning speed
    private float distanceL;																									// distance to left curb
    private float distanceR;																									// distance to right curb
    private bool hitL;																											// left ray hit
    private bool hitR;																											// right ray hit
    private float maxSpeed;																										// current Max speed
	public GameObject lazerR;																									// object for sound playing and raycast
	public GameObject lazerL;																									// object for sound playing and raycast
	private float speedVectorX;																									// Bandito's x velocity
	private float speedVectorZ;																									// Bandito's z velocity
	public static float relativeSpeed;																							// relative speed
	public static bool BTouch;
	public static bool BCube;
	public static bool backAccess;
	private AudioSource source;
	private int hitCount = 1;
	public static Collider ignored;																								// ignored collider in raycasting
	public GameObject cube;																										// cube(collider) object
	/// <summary>
	/// turn, turnL and turnR are set together in OnTriggerEnter and cleared together by CancelTurn;
	/// turn also lowers the speed cap and brakes the car above 70.
	/// </summary>
	private bool turn;
	private bool turnL;
	private bool turnR;
	private bool brake;
	private int cont;																											// Prevent Bandito to get trapped between Player and outter cubes

	private System.Random randomTurn;
	private int turnNumber;
	
	/// <summary>
	/// Both lazerL and cube must be assigned in the inspector, because GetComponent is called on
	/// them here.
	/// </summary>
	void Start(){
		backAccess = true;
		randomTurn = new System.Random();
		cont = 0;
		ignored = cube.GetComponent<Collider>();
		source = lazerL.GetComponent<AudioSource>();
	}

	void Update (){
		
		// The shared crash flag is consumed here, so the sound plays once per crash event.
		if(VehicleControl.crash){	
			VehicleControl.crash = false;
			source.Play();
		}


		// The IsInvoking guard keeps only one CancelTurn pending, so a turn lasts about one second
		// from the frame it was first seen, however many junction triggers follow.
		if(turn){
			if(!IsInvoking("CancelTurn")){
				Invoke("CancelTurn", 1f);
			}
		}

		BTouch = false;
		if(OnTriggerMission3.frontL || OnTriggerMission3.frontR){
			BTouch = true;
		}
		
		// backAccess latches false on any front contact and becomes true again only once neither
		// leftB nor rightB is set; while it is false, reversing is vetoed further down.
		if(BTouch){
			backAccess = false;
		}

		BCube = true;
		if(!OnTriggerMission3.leftB && !OnTriggerMission3.rightB)
			BCube = false;

		
		if(!BCube){
			backAccess = true;
		}

		speedVectorX = rigidbody.velocity.x;																					// current x velocity
		speedVectorZ = rigidbody.velocity.z;																					// current z velocity
		// This is the magnitude of the velocity difference with vertical motion ignored; e.g.
		// player (10, 0) against this car (4, 8) gives sqrt(36 + 64) = 10.
		relativeSpeed = Mathf.Sqrt((VehicleControl.speedVectorX - speedVectorX) * (VehicleControl.speedVectorX - speedVectorX) + (VehicleControl.speedVectorZ - speedVectorZ) * (VehicleControl.speedVectorZ - speedVectorZ));
	

		maxSpeed = MaxSpeed;
		if(turn){
			maxSpeed = MaxTurnSpeed;
		}

		// This reads the back flag left by the previous frame, because it is recomputed below; the
		// throttle is full until BotControl.speed reaches the cap, then zero.
		if(!OnTriggerMission3.back){
			accel = 0;
			if(BotControl.speed < maxSpeed){
				accel = 1;
			}
			torque = 100;
		}
		

		// Braking during a turn above 70 overrides the throttle chosen just above.
		if(turn && BotControl.speed > 70){
			accel = -1;
			torque = 100;
		}
		
		stopLight = false;
		back = false;

		// Any rear trigger sets back, but the next check clears it when no side trigger is active,
		// so clearing wins when both apply, and backAccess false vetoes it entirely.
		if(OnTriggerMission3.backL || OnTriggerMission3.backR || VehicleControl.backL || VehicleControl.backR){
			OnTriggerMission3.back = true;
		}

		if(!OnTriggerMission3.left && !OnTriggerMission3.right && !VehicleControl.left && !VehicleControl.right){
			OnTriggerMission3.back = false;
		}

		if(!backAccess){
			OnTriggerMission3.back = false;
		}

		pos = transform.position;
		posPlayer = VehicleControl.carPosition;
		distance = Mathf.Sqrt((pos.x - posPlayer.x)*(pos.x - posPlayer.x) + (pos.z - posPlayer.z)*(pos.z - posPlayer.z));


		hitL = false;
		hitR = false;
		steer = 0;

		RaycastHit hit;	
		Ray rL = new Ray(lazerL.transform.position, lazerL.transform.forward);
		// Raycast returns only the first collider hit, so a non-Curb object in front of a curb
		// counts as no hit.
		if(Physics.Raycast(rL, out hit, forwardDistance) && hit.transform.tag == "Curb"){															// Left ray detection
			hitL = true;
			distanceL = hit.distance;
		}
		Ray rR = new Ray(lazerR.transform.position, lazerR.transform.forward);
		if(Physics.Raycast(rR, out hit, forwardDistance) && hit.transform.tag == "Curb"){															// Right ray detection
			hitR = true;
			distanceR = hit.distance;
		}
		// A left curb steers right (1) and a right curb steers left; wheelAng falls linearly with
		// distance, e.g. a curb at 9 gives 1 - 0.98 * 9/45 = 0.804 and one at 45 gives 0.02.
		if(hitL){
			steer = 1;
			wheelAng = 1 - 0.98f * (distanceL / forwardDistance);				
		}
		if(hitR){
			steer = -1;
			wheelAng = 1 - 0.98f * (distanceR / forwardDistance);					
		}

		// With both rays hitting, the car steers away from the nearer curb; a tie steers left,
		// using the right-hand distance.
		if(hitL && hitR){
			steer = 0;
			if(distanceL < distanceR){
				steer = 1;
				wheelAng = 1 - 0.98f * (distanceL / forwardDistance);
			}			
			if(distanceL >= distanceR){
				steer = -1;
				wheelAng = 1 - 0.98f * (distanceR / forwardDistance);						
			}
		}


		// Junction turns override curb avoidance with a fixed angle of 0.5; turnR is applied last,
		// so it wins if both flags are set.
		if(turnL){									
			steer = -1f;
			wheelAng = 0.5f;
		}
		if(turnR){											
			steer = 1;
			wheelAng = 0.5f;
		}

		// Steer signs are mirrored relative to forward driving because the car is moving
		// backwards, and torque drops to 50.
		if(OnTriggerMission3.back){
			accel = -1;
			torque = 50;
			stopLight = true;
			back = true;
			if(hitL){
				steer = -1;
				wheelAng = 1 - 0.98f * (distanceL / forwardDistance);					
			}
			if(hitR){
				steer = 1;
				wheelAng = 1 - 0.98f * (distanceR / forwardDistance);					
			}

			if(hitL && hitR){
				steer = 0;
				if(distanceL < distanceR){
					steer = -1;
					wheelAng = 1 - 0.98f * (distanceL / forwardDistance);
				}			
				if(distanceL >= distanceR){
					steer = 1;
					wheelAng = 1 - 0.98f * (distanceR / forwardDistance);						
				}
			}
		}

		// This is applied last, so a win overrides every other control decision made this frame;
		// torque and wheelAng are left unchanged.
		if(Win.win){
			accel = 0;
			steer = 0;
		}

	}

	/// <summary>
	/// A trigger named "1" arms cont, and each junction trigger below acts only while cont is armed
	/// and then disarms it, so one decision is made per arming.
	/// </summary>
	void OnTriggerEnter(Collider collider){
		if(collider.transform.name == "1")
		cont = 1;
		if(collider.transform.name == "2Cont2" && cont == 1){
			cont = 0;
			// Next(1, 3) returns 1 or 2, giving an even left/right choice; this junction always
			// turns.
			turnNumber = randomTurn.Next(1, 3);
			if(turnNumber == 1){
				turnL = true;
			}
			if(turnNumber == 2){			
				turnR = true;		
			}
			turn = true;
		}
		if(collider.transform.name == "2Cont2R" && cont == 1){
			cont = 0;
			// Only a roll of 2 turns right; a roll of 1 leaves the car going straight.
			turnNumber = randomTurn.Next(1, 3);
			if(turnNumber == 2){			
				turnR = true;
				turn = true;	
			}
		}
		if(collider.transform.name == "2Cont2L" && cont == 1){
			cont = 0;
			turnNumber = randomTurn.Next(1, 3);
			if(turnNumber == 1){			
				turnL = true;
				turn = true;	
			}
		}
		// These two junctions turn unconditionally in a fixed direction.
		if(collider.transform.name == "1Cont2L" && cont == 1){
			cont = 0;
			turnL = true;
			turn = true;
		}
		if(collider.transform.name == "1Cont2R" && cont == 1){
			cont = 0;
			turnR = true;
			turn = true;
		}
		if(collider.transform.name == "3Cont2" && cont == 1){
			cont = 0;
			// Next(1, 4) returns 1 to 3; a 3 sets no flag, so left, right and straight each get
			// about a third.
			turnNumber = randomTurn.Next(1, 4);
			if(turnNumber == 1){
				turnL = true;
				turn = true;
			}
			if(turnNumber == 2){			
				turnR = true;
				turn = true;
			}
		}
	}

	
	void OnTriggerStay(Collider coll){
		
	}
	
	void OnTriggerExit(Collider coll){
		
	}

	/// <summary>
	/// Scheduled from Update about one second after a turn begins; it clears all three turn flags
	/// at once.
	/// </summary>
	void CancelTurn(){
		turnL = false;
		turnR = false;
		turn = false;
	}

}
