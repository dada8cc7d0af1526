/*
 * Computes this bot car's driving inputs each frame and publishes them as static fields (accel,
 * torque, steer, wheelAng, back, stopLight). Update merges trigger flags from OnTriggerMission3
 * and VehicleControl to decide when to reverse, casts two forward rays that react only to "Curb"
 * hits, and applies forced turns picked in OnTriggerEnter. A turn is armed by passing marker "1"
 * and then entering a junction marker, and Update schedules CancelTurn one second later to clear
 * it. Win.win is checked last, so it overrides every other steering and throttle choice.
 */
using UnityEngine;

public class BotMission1 : MonoBehaviour

{
	private Vector3       pos;
	private Vector3       posPlayer;
	
	public static float wheelAng;
	
	public static bool  back;
	public static bool  stopLight;
	public static float torque;
	public static float steer;
	
	private bool turn;
	private bool turnL;
	private bool turnR;
	
	public static float accel;
	public static float distance;
	
	
	public GameObject cube;
	public GameObject lazerR;
	public GameObject lazerL;

	
	private int cont;

	
	/* linear deivation from `forwardDistance before lazer hit something at 0 distance`, when something is found with distance below `forwardDistance` */
	private float forwardDistance = 45;
	private float MaxSpeed = 190;
	private float MaxTurnSpeed = 120;
	private float distanceL;
	private float distanceR;
	private bool  hitL = false;
	private bool  hitR = false;
	private bool  brake;
	
	
	public static float relativeSpeed;
	public static bool BTouch;
	public static bool BCube;
	
	public static bool backAccess;
	
	
	public static Collider ignored;

	int hitCount = 1;


	
	void Start ()
	{
		backAccess = true;
		
		randomTurn = new System.Random();
		
		cont = 0;
		ignored = cube.GetComponent<Collider>();
	}
	
	private System.Random randomTurn;

	float maxSpeed;
	
	int turnNumber;
	
	
	



	void Update ()
	{	
		
		// The IsInvoking check keeps only one pending CancelTurn per turn, so the turn ends one
		// second after it starts instead of being rescheduled every frame.
		if (turn && !IsInvoking("CancelTurn"))
		{
			
			Invoke("CancelTurn", 1f);
		}

		
		
		
		
		BTouch = false;
	if (OnTriggerMission3.frontL == true || OnTriggerMission3.frontR == true) {
		BTouch = true;
		}
		// backAccess is latched: a front touch blocks reversing, and only clearing both leftB and
		// rightB allows it again; in any other case it keeps its last value.
		if (BTouch) {
			backAccess = false;
		}
		
		BCube = true;
		if (OnTriggerMission3.leftB == false && OnTriggerMission3.rightB == false) {
			BCube = false;
		}
		if (!BCube) {
			backAccess = true;
		}	
		
	maxSpeed = MaxSpeed;
		
		if (turn)
		{
			maxSpeed = MaxTurnSpeed;
		}
		
	// Throttle is full while speed is under maxSpeed (190, or 120 during a turn), otherwise the
	// car coasts; while reversing this block is skipped and the reverse branch below sets accel
	// and torque.
	if (OnTriggerMission3.back == false) {
			accel = 0;
			
			if (BotControl.speed < maxSpeed)
			{
				accel = 1;
			}
			torque = 100;
		}
		
		// During a turn, speed above 70 forces braking, overriding the throttle set above.
		if (turn && BotControl.speed > 70)
		{
			accel = -1;
			torque = 100;
		}
		
		
		
		stopLight = false;
		back = false;
		
		// The shared OnTriggerMission3.back flag is set by any back sensor, then cleared when no
		// side sensor is active or backAccess is false; the clears come after the set, so they
		// win.
		if (OnTriggerMission3.backL == true || OnTriggerMission3.backR == true || VehicleControl.backL || VehicleControl.backR) {
		OnTriggerMission3.back = true;
		}
		
			
		if ( OnTriggerMission3.left == false && OnTriggerMission3.right == false && VehicleControl.left == false && VehicleControl.right == false)
		{	
			OnTriggerMission3.back = false;
		}
		
		if (backAccess == false)
		{
			OnTriggerMission3.back = false;
		}
		
		
		
		
		pos = transform.position;
		posPlayer = VehicleControl.carPosition;
		// Distance to the player is measured in the horizontal XZ plane only, so height
		// differences are ignored.
		distance = Mathf.Sqrt((pos.x - posPlayer.x) * (pos.x - posPlayer.x) + (pos.z - posPlayer.z) * (pos.z - posPlayer.z));
		
		


		hitL     = false;
		hitR     = false;
		steer    = 0;
		RaycastHit hitLResult;
		Ray rayL = new Ray(lazerL.transform.position, lazerL.transform.forward);
		// Raycast reports only the first collider hit, so a non-Curb object in front hides any
		// curb behind it.
		if (Physics.Raycast(rayL, out hitLResult, forwardDistance) && hitLResult.transform.tag == "Curb")
		{
			
			hitL = true;
			distanceL = hitLResult.distance;
			
		}
		
		RaycastHit hitRResult;
		Ray rayR = new Ray(lazerR.transform.position, lazerR.transform.forward);
		if (Physics.Raycast(rayR, out hitRResult, forwardDistance)  && hitRResult.transform.tag == "Curb")
		{
			
			hitR = true;
			distanceR = hitRResult.distance;
		}
		

		
		if (hitL) {
			steer = 1.0f;
			
			// wheelAng grows as the curb gets closer: at 45 it is 0.02, at 22.5 it is 1 - 0.98 *
			// 0.5 = 0.51, at 0 it is 1.
			wheelAng = 1-0.98f*(distanceL / forwardDistance);

			}
		
		if (hitR) {
			steer = -1.0f;
			
			wheelAng = 1-0.98f*(distanceR / forwardDistance);
			}
		
		
		
		// When both rays hit, the nearer curb decides the direction; equal distances fall to the
		// steer = -1 case.
		if (hitL && hitR) {
			steer = 0;
			
			if (distanceL < distanceR) {
				steer = 1;
				
				wheelAng = 1-0.98f*(distanceL / forwardDistance); // direction 
				} else if (distanceL >= distanceR) {
				steer = -1;
				
				wheelAng = 1-0.98f*(distanceR / forwardDistance); // direction
				}
			}
		
		
// Forced turns override curb steering with a fixed half angle; if both flags are set, turnR is
// applied last and wins.
if (turnL) {
		steer = -1;
		wheelAng = 0.5f;

		}
if (turnR) {
	steer = 1;
	wheelAng = 0.5f;
	}	


		
		// Reversing mirrors the steer signs of the forward curb logic while keeping the same
		// wheelAng values.
		if (OnTriggerMission3.back == true) {
			accel = -1;
			torque = 50;
			stopLight = true;
			back = true;
			
			if (hitL) {
				steer = -1.0f;
				
				wheelAng = 1-0.98f*(distanceL / forwardDistance);
				
			}
			
			if (hitR) {
				steer = 1.0f;
				
				wheelAng = 1-0.98f*(distanceR / forwardDistance);
			}
			
			
			
			if (hitL && hitR) {
				steer = 0;
				
				if (distanceL < distanceR) {
					steer = -1;
					
					wheelAng = 1-0.98f*(distanceL / forwardDistance); // direction 
				} else if (distanceL >= distanceR) {
					steer = 1;
					
					wheelAng = 1-0.98f*(distanceR / forwardDistance); // direction
				}
			}
		}

		if (Win.win)
		{
			accel = 0;
			steer = 0;
		}
	}
	
	
	void OnTriggerEnter(Collider collider)
	{
		// Marker "1" arms cont, and each junction marker below consumes it, so a junction triggers
		// a turn only once per arming.
		if (collider.transform.name == "1")
		{
			
			cont = 1;
		}
		
		if (collider.transform.name == "2Cont2" && cont == 1) {
			cont = 0;
			// Next(1, 3) yields 1 or 2, so this junction always turns, left or right with equal
			// odds.
			turnNumber = randomTurn.Next(1, 3);
			if (turnNumber == 1)
			{

				turnL = true;
			}
			if (turnNumber == 2)
			{
				
				turnR = true;
			}
			turn = true;
		}
		
		if (collider.transform.name == "2Cont2R" && cont == 1) {
			cont = 0;
			// Only result 2 turns here, so half the time the car goes straight.
			turnNumber = randomTurn.Next(1, 3);
			
			if (turnNumber == 2)
			{
				
				turnR = true;
				turn = true;
			}
		}
		
		if (collider.transform.name == "2Cont2L" && cont == 1) {
			cont = 0;
			turnNumber = randomTurn.Next(1, 3);
			if (turnNumber == 1)
			{
				
				turnL = true;
				turn = true;
			}
		}
		
		if (collider.transform.name == "1Cont2L" && cont == 1)
		{
			cont = 0;
			turnL = true;
			turn = true;
		}
		if (collider.transform.name == "1Cont2R" && cont == 1)
		{
			cont = 0;
			turnR = true;
			turn = true;
		} 
		
		if (collider.transform.name == "3Cont2" && cont == 1) {
			cont = 0;
			// Next(1, 4) yields 1 to 3; a result of 3 sets no turn, so the car goes straight.
			turnNumber = randomTurn.Next(1, 4);
			if (turnNumber == 1)
			{

				turnL = true;
				turn = true;
			}
			if (turnNumber == 2)
			{
				
				turnR = true;
				turn = true;
			}
		}

	}

	void OnTriggerStay (Collider coll)
	{
	}	
	
		
	
	
	void OnTriggerExit (Collider coll)
	{
	}
	
	void CancelTurn()
	{	
		
		turnL = false;
		turnR = false;
		turn = false;
	}

}
