/*
 * Drives a bot car that chases the player's car, writing its controls into static fields (steer,
 * accel, torque, wheelAng, back, stopLight) that other scripts read. Each frame Update measures
 * relative speed and distance to the player and settles the shared reverse flag
 * OnTriggerMission3.back from trigger flags. It then casts a ray toward enemyCar. If that ray hits
 * a "Curb", two side rays steer away from curbs; otherwise it steers toward the player's compass
 * bearing. OnTriggerEnter reacts to named trigger colliders by setting turnL or turnR, and Update
 * schedules CancelTurn to clear them about a second later.
 */
using UnityEngine;




// MODO ATACAR EL COCHE DEL PLAYER



public class PoliceBotM3 : MonoBehaviour {

	
	/// <summary>
	/// pos, posL, posR and posPlayer are refreshed every Update; OnTriggerEnter reads pos and
	/// posPlayer as the last Update left them.
	/// </summary>
	private Vector3 pos;	//R_W Position
	private Vector3 posL;
	private Vector3 posR;
	private Vector3 posPlayer;
	
	/// <summary>
	/// Steering lock from 0 to 1. From the curb rays it is 1 - 0.98 * hitDistance /
	/// forwardDistance, so a curb at 22.5 gives about 0.51 and one at 45 gives 0.02.
	/// </summary>
	public static float wheelAng;
	
	public static bool back;
	public static bool stopLight;
	public static float torque;
	public static float angle;
	public static float angleNear;
	public static float steer;	// Steering Variable
	public static float accel; // Acceleration Variable
	public static float distance;
	public static float distanceL;
	public static float distanceR;
	
	private float maxSpeed;
	private float stopDistance;
	private float pastDistance;
	private bool distanceIncrement;
	private bool stop;
	private bool noHit;
	public GameObject point;
	private Vector3 direction;
	public GameObject L;
	public GameObject R;
	public GameObject lazerL;
	public GameObject lazerR;
	private bool hitL;
	private bool hitR;
	public static Collider ignored;
	public GameObject cube;
	public GameObject enemyCar;
	public static bool BTouch;
	public static bool BCube;
	public static bool backAccess;
	private bool turn;
	private bool turnL;
	private bool turnR;
	private int cont;
	private bool back2;
	
	private float speedVectorX;
	private float speedVectorZ;
	public static float relativeSpeed;
	
	public static float distanceLeft;
	public static float distanceRight;
	/// <summary>
	/// Dead band in degrees around the target bearing: within it, normal steering sets steer to 0.
	/// </summary>
	private float o = 1;
	private float ang = 30;
	
	private float MaxSpeed = 250;
	private float MaxTurnSpeed = 120;
	private float forwardDistance = 45;
	/// <summary>
	/// When the bot is within 60 units and its heading differs from the bearing to the player by
	/// more than this, back2 is set. Next frame that makes OnTriggerMission3.back true.
	/// </summary>
	private float back2Angle = 55;

	private AudioSource source;
	
	void Start () {
		
		maxSpeed = MaxSpeed;
		cont = 0;
		
		ignored = cube.GetComponent<Collider>();

		// The crash sound uses lazerL's AudioSource; Update clears VehicleControl.crash after
		// playing, so it plays once per crash.
		source = lazerL.GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
		
		if (VehicleControl.crash)
		{
			VehicleControl.crash = false;
			source.Play();
		}
		
		// The IsInvoking check keeps only one CancelTurn pending, so a turn lasts about one second
		// from the first frame it is seen and is not extended by later triggers.
		if (turn && !IsInvoking( "CancelTurn" ))
		{
			Invoke( "CancelTurn", 1f);
		}
		
		speedVectorX = rigidbody.velocity.x;
		speedVectorZ = rigidbody.velocity.z;
		
		// Horizontal magnitude of the velocity difference; player (10, 0) against bot (4, 8) gives
		// sqrt(36 + 64) = 10.
		relativeSpeed = Mathf.Sqrt(( VehicleControl.speedVectorX - speedVectorX ) * ( VehicleControl.speedVectorX - speedVectorX ) + ( VehicleControl.speedVectorZ - speedVectorZ ) * ( VehicleControl.speedVectorZ - speedVectorZ )); 
		
		// backAccess acts as a latch: a front touch clears it, and it is set again only when both
		// leftB and rightB are false; otherwise it keeps its value.
		BTouch = false;
		if (OnTriggerMission3.frontL || OnTriggerMission3.frontR)
		{
			BTouch = true;
		}
		if (BTouch)
		{
			backAccess = false;
		}
		BCube = true;
		if (!OnTriggerMission3.leftB && !OnTriggerMission3.rightB)
		{
			BCube = false;
		}
		if (BCube == false)
		{
			backAccess = true;
		}
		// The three checks run in this order so the last one wins: the flag clears when no side
		// flags and no back2 are set, sets on any back flag or back2, and is forced false without
		// backAccess.
		if (!OnTriggerMission3.right && !OnTriggerMission3.left && !VehicleControl.left && !VehicleControl.right && !back2)
		{
			OnTriggerMission3.back = false;
		}

		if (OnTriggerMission3.backL || OnTriggerMission3.backR || VehicleControl.backL || VehicleControl.backR || back2)
		{
			OnTriggerMission3.back = true;
		}
		if (!backAccess )
		{
			OnTriggerMission3.back = false;
		}
		// back2 lives for one frame only: it is set near the end of Update and read by the checks
		// above on the next frame.
		back2 = false;
		
		// Without reversing, the bot drives forward at full throttle below maxSpeed (250) and
		// coasts at or above it.
		if (!OnTriggerMission3.back)
		{
			
			accel = 0;
			if (BotControl.speed < maxSpeed)
			{
				accel = 1;
			}
			torque = 80;
		}
		// During a trigger turn the bot brakes while its speed is above 80.
		if (turn && BotControl.speed > 80)		// Si no hacia el freno con el coche bueno ahora lo puedo hacer con el malo
		{
			accel = -1;
			torque = 80;
		}
		
		posL = L.transform.position;
		posR = R.transform.position;
		pos = transform.position;
		posPlayer = VehicleControl.carPosition;
		pastDistance = distance;
		// Distance is measured only in x and z; offsets of (3, 4) give 5.
		distance = Mathf.Sqrt ((pos.x-posPlayer.x)*(pos.x-posPlayer.x) + (pos.z-posPlayer.z)*(pos.z-posPlayer.z));
		distanceIncrement = false;
		if (pastDistance < distance)
		{
			distanceIncrement = true;
		}
		
		
		point.transform.LookAt(enemyCar.transform);
		
		RaycastHit hit;
		
		Ray ray = new Ray(point.transform.position, point.transform.forward);
		
		// A "Curb" hit selects curb avoidance (noHit false), and any other hit selects pursuit. If
		// the ray hits nothing, noHit keeps its previous value, which starts false.
		if (Physics.Raycast(ray,out hit, distance))
		{
			if (hit.transform.tag == "Curb")
			{
				noHit = false;
			}
			else
			{
				noHit = true;
			}
		}
		if (noHit == false)
		{
			hitL = false;
			hitR = false;
			steer = 0;

			RaycastHit hit1;

			Ray ray1 = new Ray(lazerL.transform.position, lazerL.transform.forward);
			// The side rays reach forwardDistance (45). Only "Curb" hits count, and their
			// distances feed wheelAng.
			if (Physics.Raycast(ray1,out hit1,forwardDistance))
			{
				{
					if (hit1.transform.tag == "Curb")
					{
						
						hitL = true;
						distanceL = hit1.distance;
					}
				}
			}


			RaycastHit hit2;
			
			Ray ray2 = new Ray(lazerR.transform.position, lazerR.transform.forward);
			if (Physics.Raycast(ray2,out hit2,forwardDistance))
			{
				
				if (hit2.transform.tag == "Curb"){
					
					hitR = true;
					distanceR = hit2.distance;
				}
			}

			if (hitL)
			{
				steer = 1;
				wheelAng = 1 - 0.98f * (distanceL/forwardDistance);
			}
			
			if (hitR)
			{
				steer = -1;
				wheelAng = 1 - 0.98f * (distanceR/forwardDistance);
			}
			
			// With both sides hit, the nearer curb wins and ties steer right (-1). For L 10 and R
			// 20, steer is 1 and wheelAng is about 0.78.
			if (hitL && hitR)
			{
				steer = 0;
				if (distanceL < distanceR)
				{
					steer = 1;
					wheelAng = 1 - 0.98f * (distanceL/forwardDistance);
				}
				if (distanceL >= distanceR)
				{
					steer = -1;
					wheelAng = 1 - 0.98f * (distanceR/forwardDistance);
				}
			}
			
			// Trigger turns override curb steering at half lock; if both are set, turnR is checked
			// last and wins.
			if (turnL)
			{
				steer = -1;
				wheelAng = 0.5f;
			}
			if (turnR)
			{
				steer = 1;
				wheelAng = 0.5f;
			}
			
			
			
			
			////////////			| Back |
			stopLight = false;
			back = false;
			// Reversing in avoidance mode uses torque 30 and lights the stop light.
			if(OnTriggerMission3.back == true)	
				// 	The Ai Car Wont Do Back Manoeuvres If It Is Not Close To A Obstacle (back Handles)
			{
				
				accel = -1;							
				/////////////
				
				torque = 30;
				
				stopLight = true;
				back = true;
			}
		}
		
		
		/////////////			|NOCHOQUE| True
		if (noHit == true)
		{
			// This check uses angle from the previous frame, because angle is assigned further
			// down. The first two branches handle the 0/360 wrap: heading 10 with angle 350 gives
			// |350 - 360 - 10| = 20.
			if (distance < 60)
			{
				
				if (transform.eulerAngles.y < 90 && angle > 270)
				{
					if (Mathf.Abs(angle-360 - transform.eulerAngles.y) > back2Angle)
					{
						back2 = true;
					}
				}
				else if (transform.eulerAngles.y > 270 && angle < 90)
				{
					if (Mathf.Abs(angle - transform.eulerAngles.y + 360) > back2Angle)
					{
						back2 = true;
					}
				}
				
				else  if (Mathf.Abs(angle-transform.eulerAngles.y) > back2Angle)
				{
					back2 = true;
				}
			}
			
			// angleNear is the compass bearing to the player, measured clockwise from +z toward +x
			// to match eulerAngles.y. dx = 1, dz = 1 gives 45; dx = 1, dz = -1 gives 135. Dead
			// ahead on +z yields 360, because the last matching branch wins. If the positions
			// coincide, the old value stays.
			if(posPlayer.z > pos.z && posPlayer.x >= pos.x)
			{
				angleNear = Mathf.Atan((posPlayer.x-pos.x)/(posPlayer.z-pos.z))*180/Mathf.PI;
			}
			
			if(posPlayer.z < pos.z && posPlayer.x >= pos.x)
			{
				angleNear = 180 - Mathf.Atan((posPlayer.x-pos.x)/(pos.z-posPlayer.z))*180/Mathf.PI;
				
			}
			
			if(posPlayer.z < pos.z && posPlayer.x <= pos.x)
			{
				angleNear = 180 + Mathf.Atan((pos.x-posPlayer.x)/(pos.z-posPlayer.z))*180/Mathf.PI;
			}
			
			if(posPlayer.z > pos.z && posPlayer.x <= pos.x)
			{
				angleNear = 360 - Mathf.Atan((pos.x-posPlayer.x)/(posPlayer.z-pos.z))*180/Mathf.PI;
			}
			
			if(posPlayer.z == pos.z && posPlayer.x > pos.x)
			{
				angleNear = 90;
			}
			
			if(posPlayer.z == pos.z && posPlayer.x < pos.x)
			{
				angleNear = 270;
			}
			
			angle = angleNear;

				/////////////////////////////////////////////////
				
				
			wheelAng = 1;
			// wheelAng is full lock by default, 0.15 within 15 degrees of the bearing, and 0.1
			// within 5; the second set of checks overrides the first.
			if (transform.eulerAngles.y < 90 && angle > 270)
			{
					if (Mathf.Abs(angle-360 - transform.eulerAngles.y) < 15)
					{
						wheelAng = 0.15f;
					}
			}
			else if (transform.eulerAngles.y > 270 && angle < 90)
			{
					if (Mathf.Abs(angle - transform.eulerAngles.y + 360) < 15)
					{
						wheelAng = 0.15f;
					}
			}
			
			else  if (Mathf.Abs(angle-transform.eulerAngles.y) < 15)
			{
				wheelAng = 0.15f;
			}
				
			if (transform.eulerAngles.y < 90 && angle > 270)
			{
				if (Mathf.Abs(angle-360 - transform.eulerAngles.y) < 5)
				{
					wheelAng = 0.1f;
				}
			}
			else if (transform.eulerAngles.y > 270 && angle < 90)
			{
				if (Mathf.Abs(angle - transform.eulerAngles.y + 360) < 5)
				{
					wheelAng = 0.1f;
				}
			}
			
			else  if (Mathf.Abs(angle-transform.eulerAngles.y) < 5)
			{
				wheelAng = 0.1f;
			}


				
			////////////		| Normal Steering |
			if(angle <= 180 && angle >= o)
			{
												/// POSONS 360 = ANGLE + 180 i PUC REGULAR EL ANGLE
				
				if(transform.eulerAngles.y < angle + 180 && transform.eulerAngles.y > angle + o)
				{
					steer = -1;
				}
				else if(transform.eulerAngles.y >= angle + 180 || transform.eulerAngles.y < angle - o)
				{
					steer = 1;
				}
				else
				{
					steer = 0;
				}
			}
			
			if(angle > 180 && angle <= 360 - o)
			{
				if(transform.eulerAngles.y > angle - 180 && transform.eulerAngles.y < angle - o)
				{
					steer = 1;
				}
				else if(transform.eulerAngles.y <= angle - 180 || transform.eulerAngles.y > angle + o)
				{
					steer = -1;
				}
				else
				{
					steer = 0;
				}
			}
			
			// Bearings within o of 0 or 360 need their own branches, because the heading window
			// wraps past 0/360.
			if(angle < o)
			{
				steer = 0;
				if( transform.eulerAngles.y <= 180 + angle)
				{
					if(transform.eulerAngles.y > angle + o)
					{
						steer = -1;
					}
				}
				if(transform.eulerAngles.y > 180 + angle)
				{
					if(transform.eulerAngles.y < 360 + angle - o)
					{
						steer = 1;
					}
				}
			}
			
			if(angle > 360 - o)
			{
				steer = 0;
				if( transform.eulerAngles.y >= angle - 180)
				{
					if(transform.eulerAngles.y < angle - o)
					{
						steer = 1;
					}
				}
				if(transform.eulerAngles.y > angle + o - 360)
				{
					if(transform.eulerAngles.y < angle - 180)
					{
						steer = -1;
					}
				}
			}
			
			////////////			| Back |
			stopLight = false;
			back = false;
			if(OnTriggerMission3.back == true)	
				// 	The Ai Car Wont Do Back Manoeuvres If It Is Not Close To A Obstacle (back Handles)
			{
				
				// L and R positions are compared by distance to the player. The reverse steers
				// toward the side whose marker is nearer: steer 1 when distanceLeft is smaller.
				distanceLeft = Mathf.Sqrt ((posL.x-posPlayer.x)*(posL.x-posPlayer.x) + (posL.z-posPlayer.z)*(posL.z-posPlayer.z));
				distanceRight = Mathf.Sqrt ((posR.x-posPlayer.x)*(posR.x-posPlayer.x) + (posR.z-posPlayer.z)*(posR.z-posPlayer.z));
				accel = -1;							
				/////////////
				
				torque = 40;
				
					if (distanceLeft < distanceRight)
					{
						steer = 1;
					}
					else
					{
						steer = -1;
					}
				
				stopLight = true;
				back = true;
			}
			
		}
		
		// Applied last so it overrides both modes; torque, back and stopLight are left as set.
		if (VehicleControl.fail || Win.win)
		{
			accel = 0;
			steer = 0;
		}
	}
	 
	/// <summary>
	/// A trigger named "1" arms cont. The next matching named trigger consumes it (cont = 0) even
	/// when its position test chooses no turn. Each branch picks turnL or turnR from where the
	/// player lies relative to pos.
	/// </summary>
	void OnTriggerEnter (Collider collider)
	{
		if (collider.transform.name == "1") //Straight
		{
			cont = 1;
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
		
		if (collider.transform.name == "2ContGL" && cont == 1)  //AI g  PL g
		{
			cont = 0;
			if (pos.z < posPlayer.z)
			{
				turnR = true;
			}
			if (pos.z >= posPlayer.z)
			{
				turnL = true;
			}
			turn = true;
		}
		if (collider.transform.name == "2ContGR" && cont == 1) //AI g PL V
		{
			cont = 0;
			if (pos.z < posPlayer.z)
			{
				turnL = true;
			}
			if (pos.z >= posPlayer.z)
			{
				turnR = true;
			}
			turn = true;
		}
		
		if (collider.transform.name == "2ContLGL" && cont == 1) //AI V PL g
		{
			cont = 0;
			if (pos.x < posPlayer.x || (Mathf.Abs(pos.x-posPlayer.x) < Mathf.Abs(pos.z-posPlayer.z)))
			{
				turnL = true;
				turn = true;
			}
		}
		
		if (collider.transform.name == "2ContLGR" && cont == 1)
		{
			cont = 0;
			if (pos.x > posPlayer.x || (Mathf.Abs(pos.x-posPlayer.x) < Mathf.Abs(pos.z-posPlayer.z)))
			{
				turnL = true;
				turn = true;
			}
		}
		if (collider.transform.name == "2ContLVD" && cont == 1)
		{
			cont = 0;
			if (pos.z < posPlayer.z || (Mathf.Abs(pos.x-posPlayer.x) > Mathf.Abs(pos.z-posPlayer.z)))
			{
				turnL = true;
				turn = true;
			}
		}
		if (collider.transform.name == "2ContLVT" && cont == 1)
		{
			cont = 0;
			if (pos.z > posPlayer.z || (Mathf.Abs(pos.x-posPlayer.x) > Mathf.Abs(pos.z-posPlayer.z)))
			{
				turnL = true;
				turn = true;
			}
		}
		
		if (collider.transform.name == "2ContRGL" && cont == 1)
		{
			cont = 0;
			if (pos.x < posPlayer.x || (Mathf.Abs(pos.x-posPlayer.x) < Mathf.Abs(pos.z-posPlayer.z)))
			{
				turnR = true;
				turn = true;
			}
		}
		if (collider.transform.name == "2ContRGR" && cont == 1)
		{
			cont = 0;
			if (pos.x > posPlayer.x || (Mathf.Abs(pos.x-posPlayer.x) < Mathf.Abs(pos.z-posPlayer.z)))
			{
				turnR = true;
				turn = true;
			}
		}
		if (collider.transform.name == "2ContRVD" && cont == 1)
		{
			cont = 0;
			if (pos.z < posPlayer.z || (Mathf.Abs(pos.x-posPlayer.x) > Mathf.Abs(pos.z-posPlayer.z)))
			{
				turnR = true;
				turn = true;
			}
		}
		if (collider.transform.name == "2ContRVT" && cont == 1)
		{
			cont = 0;
			if (pos.z > posPlayer.z || (Mathf.Abs(pos.x-posPlayer.x) > Mathf.Abs(pos.z-posPlayer.z)))
			{
				turnR = true;
				turn = true;
			}
		}
		if (collider.transform.name == "2ContVD" && cont == 1)
		{
			cont = 0;
			if (pos.x < posPlayer.x)
			{
				turnL = true;
			}
			if (pos.x >= posPlayer.x)
			{
				turnR = true;
			}
			turn = true;
		}
		if (collider.transform.name == "2ContVT" && cont == 1)
		{
			cont = 0;
			if (pos.x > posPlayer.x)
			{
				turnL = true;
			}
			if (pos.x <= posPlayer.x)
			{
				turnR = true;
			}
			turn = true;
		}
		
		if (collider.transform.name == "3ContGL" && cont == 1) //AI V PL g    PL V
		{
			cont = 0;
			// The empty branch skips the turn when the player lies mostly along x on that side;
			// otherwise the turn direction follows z.
			if (pos.x > posPlayer.x && (Mathf.Abs(pos.x-posPlayer.x) > Mathf.Abs(pos.z-posPlayer.z)))
			{
				
			}
			else
			{
				turn = true;
				if (pos.z < posPlayer.z)
				{
					turnR = true;
				}
				if (pos.z >= posPlayer.z)
				{
					turnL = true;
				}
			}
		}
		
		if (collider.transform.name == "3ContGR" && cont == 1) //AI g PLg    PL V
		{
			cont = 0;
			if (pos.x < posPlayer.x && (Mathf.Abs(pos.x-posPlayer.x) > Mathf.Abs(pos.z-posPlayer.z)))
			{
				
			}
			else
			{
				turn = true;
				if (pos.z < posPlayer.z)
				{
					turnL = true;
				}
				if (pos.z >= posPlayer.z)
				{
					turnR = true;
				}
			}
		}
		if (collider.transform.name == "3ContVD" && cont == 1)
		{
			cont = 0;
			if (pos.z > posPlayer.z && (Mathf.Abs(pos.x-posPlayer.x) < Mathf.Abs(pos.z-posPlayer.z)))
			{
				
			}
			else
			{
				turn = true;
				if (pos.x < posPlayer.x)
				{
					turnL = true;
				}
				if (pos.x >= posPlayer.x)
				{
					turnR = true;
				}
			}
		}
		if (collider.transform.name == "3ContVT" && cont == 1)
		{
			cont = 0;
			if (pos.z < posPlayer.z && (Mathf.Abs(pos.x-posPlayer.x) < Mathf.Abs(pos.z-posPlayer.z)))
			{
				
			}
			else
			{
				turn = true;
				if (pos.x > posPlayer.x)
				{
					turnL = true;
				}
				if (pos.x <= posPlayer.x)
				{
					turnR = true;
				}
			}
		}
	}
	
	void OnTriggerStay (Collider coll)
	{	
	}

	/// <summary>
	/// Invoked from Update one second after turn is first seen; it ends every trigger turn at once.
	/// </summary>
	void CancelTurn()
	{
		turnL = false;
		turnR = false;
		turn = false;
	}


}
