/*
 * Drives a pursuing police car and aims its gunman, all from one Update that runs each frame.
 * Update reads contact flags from OnTriggerMission3 and VehicleControl, writes the shared back
 * flag, and then sets public static outputs (accel, steer, wheelAng, torque, back, stopLight,
 * fireConsent) for other scripts to read. It chooses between curb avoidance with two side rays and
 * direct pursuit by compass bearing, depending on whether a curb blocks the line toward enemyCar.
 * OnTriggerEnter reads trigger names to set short forced-turn flags from positions cached by the
 * last Update, and CancelTurn clears those flags one second later.
 */
using UnityEngine;

public class PoliceAI : MonoBehaviour
{
	Vector3 pos, posL, posR;
	Vector3 posPlayer;
	
	/// <summary>
	/// Steering strength as a fraction. Curb avoidance gives 0.02 to 1, a forced turn gives 0.5,
	/// and pursuit gives 1, 0.1 or 0.05 as the heading closes on the bearing.
	/// </summary>
	public static float wheelAng;
	public static bool back, stopLight;
	public static float torque;
	public static float angle, angleNear;
	public static float steer, accel;
	/// <summary>
	/// Horizontal (XZ) distance to VehicleControl.carPosition. distanceL and distanceR hold
	/// side-ray hit distances while avoiding curbs, but hold point distances to the player while
	/// reversing.
	/// </summary>
	public static float distance, distanceL, distanceR;
	
	private float MaxSpeed = 250f;
	private float MaxTurnSpeed = 100;
	/// <summary>
	/// Working speed cap, copied from MaxSpeed in Start. Acceleration stops at or above it.
	/// </summary>
	private float maxSpeed;
	private float stopDistance;
	private float pastDistance;
	private bool distanceIncrement;
	private bool stop;
	
	/// <summary>
	/// Length of both side rays, and also the divisor that scales a hit distance into wheelAng.
	/// </summary>
	private float forwardDistance = 45;
	/// <summary>
	/// Only written when the line-of-sight ray hits something, so it keeps its last value on frames
	/// with no hit.
	/// </summary>
	private bool noHit;
	public GameObject point;
	private Vector3 direction;
	
	public GameObject L, R, lazerL, lazerR;
	
	bool hitL, hitR;
	
	public static Collider ignored;
	
	public GameObject cube;
	public GameObject policeMan, enemyCar, empty, gunPoint, pointL, pointR;
	
	float yMan;
	Vector3 posPoint, posPointL, posPointR;
	float gunDistanceL, gunDistanceR;
	
	/// <summary>
	/// o is the dead band in degrees, inside which pursuit steering holds steer at 0. delay is the
	/// per-frame yaw step for the gunman.
	/// </summary>
	private float o = 1, ang = 30, refVariable = 1, delay;
	public static bool fireConsent, BTouch, BCube;
	public static bool backAccess;
	
	private bool turn, turnL, turnR;
	
	/// <summary>
	/// Set to 1 by the trigger named "1". The next turn trigger needs it and resets it to 0.
	/// </summary>
	private int cont;
	
	// Use this for initialization
	void Start ()
	{
		maxSpeed = MaxSpeed;
		cont = 0;
		ignored = cube.GetComponent<Collider>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The IsInvoking check stops each frame from scheduling another cancel, so a turn lasts
		// about one second from when it is first seen.
		if(turn && !IsInvoking("CancelTurn"))
			Invoke("CancelTurn", 1.0f);
		
		BTouch = false;
		if(OnTriggerMission3.frontL || OnTriggerMission3.frontR)
			BTouch = true;
		
		// backAccess is latched. Front contact clears it, and it stays cleared until neither leftB
		// nor rightB is set.
		if(BTouch)
			backAccess = false;
		
		BCube = true;
		if(!OnTriggerMission3.leftB && !OnTriggerMission3.rightB)
			BCube = false;
		
		if(BCube == false)
			backAccess = true;
		
		stopLight = false;
		back = false;
		if(OnTriggerMission3.right == false && OnTriggerMission3.left == false &&
			VehicleControl.left == false && VehicleControl.right == false)
			OnTriggerMission3.back = false;
		
		if(OnTriggerMission3.backL || OnTriggerMission3.backR ||
			VehicleControl.backL || VehicleControl.backR)
			OnTriggerMission3.back = true;
		
		// Without backAccess, any back contact is ignored, so the car will not reverse.
		if(!backAccess)
			OnTriggerMission3.back = false;
		
		posPoint = gunPoint.transform.position;
		posPointL = pointL.transform.position;
		posPointR = pointR.transform.position;
		
		// Only X and Z are used, so a height difference between the gun point and its side points
		// does not count.
		gunDistanceL = Mathf.Sqrt((posPoint.x - posPointL.x) * (posPoint.x - posPointL.x) +
			(posPoint.z - posPointL.z) * (posPoint.z - posPointL.z));
		gunDistanceR = Mathf.Sqrt((posPoint.x - posPointR.x) * (posPoint.x - posPointR.x) +
			(posPoint.z - posPointR.z) * (posPoint.z - posPointR.z));
		
		fireConsent = false;
		// Firing is allowed only while the gun point is within 0.9 of both side points, meaning it
		// sits roughly between them.
		if(gunDistanceL < 0.9f && gunDistanceR < 0.9f)
			fireConsent = true;
		
		// distance still holds last frame's value here, because it is recomputed further down.
		if(distance < 100f)
		{
			empty.transform.LookAt(enemyCar.transform);
		}
		else
		{
			empty.transform.localEulerAngles = new Vector3(0, 0, 0);
		}
		
		// The gunman yaws toward whichever side point is closer, by 0.8 plus half that gap degrees
		// per frame. For example, a gap of 0.4 turns him 1.0 degree. The two branches are
		// exclusive because they test < and >=.
		if(gunDistanceL < gunDistanceR)
		{
			Vector3 ang1 = policeMan.transform.localEulerAngles;
			
			delay = 0.8f + gunDistanceL / 2;
			if(Mathf.Abs(gunDistanceL - gunDistanceR) > 0.25f || gunDistanceL > 2)
				ang1.y += delay;
			
			// Pitch in degrees is atan(1.5 / distance). At distance 15 this is about 5.7 degrees,
			// and at distance 0 the division gives infinity, so the pitch is 90.
			ang1.x = Mathf.Atan(1.5f / distance) * 180f / Mathf.PI;
			ang1.z = 0;
			
			policeMan.transform.localEulerAngles = ang1;
		}
		
		if(gunDistanceL >= gunDistanceR)
		{
			Vector3 ang2 = policeMan.transform.localEulerAngles;
			
			delay = 0.8f + gunDistanceR / 2;
			if(Mathf.Abs(gunDistanceL - gunDistanceR) > 0.25f || gunDistanceL > 2)
				ang2.y -= delay;
			
			ang2.x = Mathf.Atan(1.5f / distance) * 180f / Mathf.PI;
			ang2.z = 0;
			
			policeMan.transform.localEulerAngles = ang2;
		}
		
		if(OnTriggerMission3.back == false)
		{
			accel = 0f;
			// Full throttle below the cap and coasting at or above it. This is only set while not
			// reversing, so a reversing frame keeps whatever accel the reverse code sets.
			if(BotControl.speed < maxSpeed)
				accel = 1f;
			
			torque = 80f;
		}
		
		// During a forced turn above speed 70, braking with more torque overrides the throttle set
		// above.
		if(turn && BotControl.speed > 70f)
		{
			accel = -1f;
			torque = 100f;
		}
		
		posL = L.transform.position;
		posR = R.transform.position;
		
		pos = transform.position;
		posPlayer = VehicleControl.carPosition;
		
		pastDistance = distance;
		
		distance = Mathf.Sqrt((pos.x - posPlayer.x) * (pos.x - posPlayer.x) +
			(pos.z - posPlayer.z) * (pos.z - posPlayer.z));
		
		distanceIncrement = false;
		// Shows whether the player is pulling away. The pursuit braking below only fires while the
		// gap is not growing.
		if(pastDistance < distance)
			distanceIncrement = true;
		
		point.transform.LookAt(enemyCar.transform);
		
		RaycastHit hit;
		Ray ray = new Ray(point.transform.position, point.transform.forward);
		
		// The ray stops at the player's distance, so a curb counts only if it lies between the two
		// cars. Any other hit switches to pursuit.
		if(Physics.Raycast(ray, out hit, distance))
		{
			if(hit.transform.tag == "Curb")
				noHit = false;
			
			else
				noHit = true;
		}
		
		if(noHit == false)
		{
			hitL = false;
			hitR = false;
			
			steer = 0;
			
			RaycastHit hitLazerL;
			Ray rayL = new Ray(lazerL.transform.position, lazerL.transform.forward);
			if(Physics.Raycast(rayL, out hitLazerL, forwardDistance))
			{
				if(hitLazerL.transform.tag == "Curb")
				{
					hitL = true;
					distanceL = hitLazerL.distance;
				}
			}
			
			RaycastHit hitLazerR;
			Ray rayR = new Ray(lazerR.transform.position, lazerR.transform.forward);
			if(Physics.Raycast(rayR, out hitLazerR, forwardDistance))
			{
				if(hitLazerR.transform.tag == "Curb")
				{
					hitR = true;
					distanceR = hitLazerR.distance;
				}
			}
			
			
			if(hitL == true)
			{
				steer = 1;
				// A closer curb gives harder steering away from it. At distance 0 the value is 1,
				// at 22.5 it is 0.51, and at 45 it is 0.02.
				wheelAng = 1f - 0.98f * (distanceL / forwardDistance);
			}
			if(hitR == true)
			{
				steer = -1;
				wheelAng = 1f - 0.98f * (distanceR / forwardDistance);
			}
			
			// When both rays hit, the nearer curb decides the direction. On a tie the right-hand
			// formula wins.
			if(hitL && hitR) 
			{
				steer = 0;
				if(distanceL < distanceR)
				{
					steer = 1;
					wheelAng = 1f - 0.98f * (distanceL / forwardDistance);
				}
				if(distanceL >= distanceR)
				{
					steer = -1;
					wheelAng = 1f - 0.98f * (distanceR / forwardDistance);
				}
			}
			
			// Forced turns override curb steering. turnR is checked last, so it wins if both flags
			// are set.
			if(turnL == true)
			{
				steer = -1;
				wheelAng = 0.5f;
			}
			if(turnR == true)
			{
				steer = 1;
				wheelAng = 0.5f;
			}
			
			
			if(OnTriggerMission3.back == true)
			{
				accel = -1;
				torque = 30f;
				stopLight = true;
				back = true;
			}
		}
		
		if(noHit == true)
		{
			stopLight = false;
			back = false;
			
			// Bearing to the player in degrees, clockwise from +Z toward +X, in the range 0 to
			// 360. For example, dx=10 and dz=10 gives 45, while dx=10 and dz=-10 gives 135. With
			// dx exactly 0 and the player ahead, both the first and the fourth branch match, and
			// the fourth leaves 360. If the positions are equal, no branch matches and angleNear
			// keeps its old value.
			if(posPlayer.z > pos.z && posPlayer.x >= pos.x)
				angleNear = Mathf.Atan((posPlayer.x - pos.x) / (posPlayer.z - pos.z)) * 180 / Mathf.PI;
			
			if(posPlayer.z < pos.z && posPlayer.x >= pos.x)
				angleNear = 180 - Mathf.Atan((posPlayer.x - pos.x) / (pos.z - posPlayer.z)) * 180 / Mathf.PI;
	
			if(posPlayer.z < pos.z && posPlayer.x <= pos.x)
				angleNear = 180 + Mathf.Atan((pos.x - posPlayer.x) / (pos.z - posPlayer.z)) * 180 / Mathf.PI;
	
			if(posPlayer.z > pos.z && posPlayer.x <= pos.x)
				angleNear = 360 - Mathf.Atan((pos.x - posPlayer.x) / (posPlayer.z - pos.z)) * 180 / Mathf.PI;
			
			if(posPlayer.z == pos.z && posPlayer.x > pos.x)
				angleNear = 90;
			
			if(posPlayer.z == pos.z && posPlayer.x < pos.x)
				angleNear = 270;
			
			angle = angleNear;
			
			// The braking distance grows with speed. At speed 40 it is 40/4 + 7 = 17.
			stopDistance = BotControl.speed / 4f + 7f;
			
			if(OnTriggerMission3.back ==  false)
			{
				// These branches handle the 0/360 seam. For a heading of 10 and a bearing of 350,
				// the test becomes |350 - 360 - 10| = 20, which is not under 20, so there is no
				// brake.
				if(transform.eulerAngles.y < 90 && angle > 270)
				{
					if(Mathf.Abs(angle - 360 - transform.eulerAngles.y) < 20 &&
						distance < stopDistance && distanceIncrement == false)
					{
						accel = -1;
						stopLight = true;
						back = true;
					}
				}
		
				else if (transform.eulerAngles.y > 270 && angle < 90)
				{
					if(Mathf.Abs(angle - transform.eulerAngles.y + 360) < 20 &&
						distance < stopDistance && distanceIncrement == false)
					{
						accel = -1;
						stopLight = true;
						back = true;
					}
				}
		
				else if(Mathf.Abs(angle - transform.eulerAngles.y) < 20 &&
						distance < stopDistance && distanceIncrement == false)
				{
					accel = -1;
					stopLight = true;
					back = true;
				}
			}
			
			stop = false;
			// Close and nearly stopped, the car holds still with no throttle and no steering.
			if(distance < stopDistance && BotControl.speed < 10f)
			{
				accel = 0f;
				stop = true;
				steer = 0f;
			}
			
			// The later checks overwrite earlier ones, so the tightest band reached wins: 1 by
			// default, 0.1 within 15 degrees, and 0.05 within 5 degrees. The seam is handled as in
			// the braking test.
			wheelAng = 1;
			
			if(transform.eulerAngles.y < 90 && angle > 270)
			{
				if(Mathf.Abs(angle - 360 - transform.eulerAngles.y) < 15)	
					wheelAng = 0.1f;
			}
			
			else if (transform.eulerAngles.y > 270 && angle < 90)
			{
				if(Mathf.Abs(angle - transform.eulerAngles.y +360) < 15)
					wheelAng = 0.1f;
			}
			
			else if(Mathf.Abs(angle - transform.eulerAngles.y) < 15)
				wheelAng = 0.1f;
			
			if(transform.eulerAngles.y < 90 && angle > 270)
			{
				if(Mathf.Abs(angle - 360 - transform.eulerAngles.y) < 5)	
					wheelAng = 0.05f;
			}
			
			else if (transform.eulerAngles.y > 270 && angle < 90)
			{
				if(Mathf.Abs(angle - transform.eulerAngles.y +360) < 5)
					wheelAng = 0.05f;
			}
			
			else if(Mathf.Abs(angle - transform.eulerAngles.y) < 5)
				wheelAng = 0.05f;
			
			// Turns toward the bearing by picking the shorter side. steer is -1 when the heading
			// lies more than o and under 180 degrees past the bearing, and +1 otherwise. For a
			// bearing of 90, a heading of 120 gives -1, 60 gives 1, and 90.5 gives 0.
			if(back == false && stop == false)
			{
				if(angle <= 180 && angle >= o)
				{
					if(transform.eulerAngles.y < angle + 180 && transform.eulerAngles.y > (angle + o))
					{
						steer = -1f;
					}
					else if(transform.eulerAngles.y >= angle + 180 || transform.eulerAngles.y < (angle - o))
					{
						steer = 1f;
					}
					else steer = 0f;
				}
				
				if(angle > 180 && angle <= 360 - o)
				{
					if(transform.eulerAngles.y > angle - 180 && transform.eulerAngles.y < angle - o)
					{
						steer = 1f;
					}
					else if(transform.eulerAngles.y <= angle - 180 || transform.eulerAngles.y > angle + o)
					{
						steer = -1f;
					}
					else steer = 0f;
				}
			
				// A bearing under o or over 360 - o sits at the seam, so the heading is compared
				// against the bearing with 360 added or removed.
				if(angle < o)
				{
					steer = 0f;
					if(transform.eulerAngles.y <= 180 + angle)
					{
						if(transform.eulerAngles.y > angle + o)
						{
							steer = -1f;
						}
					}
					if(transform.eulerAngles.y > 180 + angle)
					{
						if(transform.eulerAngles.y < 360 + angle - o)
						{
							steer = 1f;
						}
					}	
						
				}
				
				if(angle > (360 - o))
				{
					steer = 0f;
					if(transform.eulerAngles.y >= angle - 180)
					{
						if(transform.eulerAngles.y < angle - o)
						{
							steer = 1f;
						}
					}
					if(transform.eulerAngles.y > angle + o - 360)
					{
						if(transform.eulerAngles.y < angle - 180)
						{
							steer = -1f;
						}
					}	
				}
			}
			
			// When reversing, the car steers according to which of L and R is nearer the player.
			// This overwrites distanceL and distanceR with those point distances.
			if(OnTriggerMission3.back == true)
			{
				distanceL = Mathf.Sqrt((posL.x - posPlayer.x) * (posL.x - posPlayer.x) +
					(posL.z - posPlayer.z) * (posL.z - posPlayer.z));
				distanceR = Mathf.Sqrt((posR.x - posPlayer.x) * (posR.x - posPlayer.x) +
					(posR.z - posPlayer.z) * (posR.z - posPlayer.z));
				accel = -1;
				torque = 30f;
				if(distanceL < distanceR)
					steer = 1;
				else steer = -1;
				stopLight = true;
				back = true;
			}
		}
		
		// An explosion or a win stops throttle and steering, whatever was set above.
		if(FireWeapon.explosion || Win.win)
		{
			accel = 0;
			steer = 0;
		}
	}
	
	
    /// <summary>
    /// Each turn trigger needs cont == 1 and always resets cont to 0, even when its position test
    /// sets no turn. The tests use pos and posPlayer as cached by the last Update. For example,
    /// "2ContGL" sets turnR when this car's z is below the player's z, and turnL otherwise.
    /// </summary>
    void OnTriggerEnter(Collider collider)
	{
		if(collider.transform.name == "1")
			cont = 1;

        if(collider.transform.name == "1Cont2L" && cont == 1)
		{
			cont = 0;
			turnL = true;
			turn = true;
		}

        if(collider.transform.name == "1Cont2R" && cont == 1)
		{
			cont = 0;
			turnR = true;
			turn = true;		
		}

        if(collider.transform.name == "2ContGL" && cont == 1)
		{
			cont = 0;
			if(pos.z < posPlayer.z)
				turnR = true;
			if(pos.z >= posPlayer.z)
				turnL = true;
			turn = true;		
		}

        if(collider.transform.name == "2ContGR" && cont == 1)
		{
			cont = 0;
			if(pos.z < posPlayer.z)
				turnL = true;
			if(pos.z >= posPlayer.z)
				turnR = true;
			turn = true;		
		}

        // The "2ContL" triggers can only set turnL, and the "2ContR" ones only turnR. Each does so
        // only when its axis comparison holds.
        if(collider.transform.name == "2ContLGL" && cont == 1)
		{
			cont = 0;
			if(pos.x < posPlayer.x || Mathf.Abs(pos.x - posPlayer.x) < Mathf.Abs(pos.z - posPlayer.z))
			{
				turnL = true;
				turn = true;
			}
		}

        if(collider.transform.name == "2ContLGR" && cont == 1)
		{
			cont = 0;
			if(pos.x > posPlayer.x || Mathf.Abs(pos.x - posPlayer.x) < Mathf.Abs(pos.z - posPlayer.z))
			{
				turnL = true;
				turn = true;
			}
		}

        if(collider.transform.name == "2ContLVD" && cont == 1)
		{
			cont = 0;
			if(pos.z < posPlayer.z || Mathf.Abs(pos.x - posPlayer.x) > Mathf.Abs(pos.z - posPlayer.z))
			{
				turnL = true;
				turn = true;
			}
		}

        if(collider.transform.name == "2ContLVT" && cont == 1)
		{
			cont = 0;
			if(pos.z > posPlayer.z || Mathf.Abs(pos.x - posPlayer.x) > Mathf.Abs(pos.z - posPlayer.z))
			{
				turnL = true;
				turn = true;
			}
		}

        if(collider.transform.name == "2ContRGL" && cont == 1)
		{
			cont = 0;
			if(pos.x < posPlayer.x || Mathf.Abs(pos.x - posPlayer.x) < Mathf.Abs(pos.z - posPlayer.z))
			{
				turnR = true;
				turn = true;
			}
		}

        if(collider.transform.name == "2ContRGR" && cont == 1)
		{
			cont = 0;
			if(pos.x > posPlayer.x || Mathf.Abs(pos.x - posPlayer.x) < Mathf.Abs(pos.z - posPlayer.z))
			{
				turnR = true;
				turn = true;
			}
		}

        if(collider.transform.name == "2ContRVD" && cont == 1)
		{
			cont = 0;
			if(pos.z < posPlayer.z || Mathf.Abs(pos.x - posPlayer.x) > Mathf.Abs(pos.z - posPlayer.z))
			{
				turnR = true;
				turn = true;
			}
		}

        if(collider.transform.name == "2ContRVT" && cont == 1)
		{
			cont = 0;
			if(pos.z > posPlayer.z || Mathf.Abs(pos.x - posPlayer.x) > Mathf.Abs(pos.z - posPlayer.z))
			{
				turnR = true;
				turn = true;
			}
		}

        if(collider.transform.name == "2ContVD" && cont == 1)
		{
			cont = 0;
			if(pos.x < posPlayer.x)
				turnL = true;
			if(pos.x >= posPlayer.x)
				turnR = true;
			turn = true;		
		}

        if(collider.transform.name == "2ContVT" && cont == 1)
		{
			cont = 0;
			if(pos.x > posPlayer.x)
				turnL = true;
			if(pos.x <= posPlayer.x)
				turnR = true;
			turn = true;		
		}

        // The "3Cont" triggers skip the turn when the player is far off along one axis on one
        // side. Otherwise they choose the side as the "2Cont" triggers do.
        if(collider.transform.name == "3ContGL" && cont == 1)
		{
			cont = 0;
			if(!(pos.x > posPlayer.x && Mathf.Abs(pos.x - posPlayer.x) > Mathf.Abs(pos.z - posPlayer.z)))
			{
				turn = true;		
				if(pos.z < posPlayer.z)
					turnR = true;
				if(pos.z >= posPlayer.z)
					turnL = true;
			}
		}

        if(collider.transform.name == "3ContGR" && cont == 1)
		{
			cont = 0;
			if(!(pos.x < posPlayer.x && Mathf.Abs(pos.x - posPlayer.x) > Mathf.Abs(pos.z - posPlayer.z)))
			{
				turn = true;		
				if(pos.z < posPlayer.z)
					turnL = true;
				if(pos.z >= posPlayer.z)
					turnR = true;
			}
		}

        if(collider.transform.name == "3ContVD" && cont == 1)
		{
			cont = 0;
			if(!(pos.z > posPlayer.z && Mathf.Abs(pos.x - posPlayer.x) < Mathf.Abs(pos.z - posPlayer.z)))
			{
				turn = true;		
				if(pos.x < posPlayer.x)
					turnL = true;
				if(pos.x >= posPlayer.x)
					turnR = true;
			}
		}

        if(collider.transform.name == "3ContVT" && cont == 1)
		{
			cont = 0;
			if(!(pos.z < posPlayer.z && Mathf.Abs(pos.x - posPlayer.x) < Mathf.Abs(pos.z - posPlayer.z)))
			{
				turn = true;		
				if(pos.x > posPlayer.x)
					turnL = true;
				if(pos.x <= posPlayer.x)
					turnR = true;
			}
		}
		
	}
	
	void OnTriggerStay(Collider coll)
	{
	}	
	
	/// <summary>
	/// Runs one second after a turn starts, through Invoke in Update, and ends the forced-turn
	/// override.
	/// </summary>
	void CancelTurn()
	{
		turnL = false;
		turnR = false;
		turn = false;
	}

}
