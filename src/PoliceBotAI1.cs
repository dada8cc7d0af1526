/*
 * Chases the player car each frame by writing public static drive values (accel, steer, wheelAng,
 * torque, back, stopLight) that other scripts read. Since they are static, every instance of this
 * component writes the same fields. Update measures planar distance and compass bearing to the
 * player, then casts two rays toward the player to look for a curb in between. With no curb in the
 * way, the bot steers straight at the player and brakes or reverses when close; with a curb in the
 * way, it avoids obstacles using two forward rays. Flags from OnTriggerSnow, Wall and Win can
 * override the result, and Win.win is checked last so it always wins.
 */
using UnityEngine;

public class PoliceBotAI1 : MonoBehaviour
{
	/// <summary>
	/// Dead band in degrees for the steering comparisons: heading within 1 degree of the bearing
	/// gives steer 0.
	/// </summary>
	private float o = 1.0f;
	public static float wheelAng;
	public static bool back;
	public static bool stopLight;
	private Vector3 pos;
	private Vector3 posL;
	private Vector3 posR;
	private Vector3 posF;
	private Vector3 posB;
	private Vector3 posPlayer;
	/// <summary>
	/// Largest gap in degrees between heading and bearing at which the bot still brakes when close
	/// to the player.
	/// </summary>
	private float maxStopAngle = 25.0f;
	public static float torque;
	public static float angle;
	public static float angleNear;
	public static float steer;
	public static float accel;
	public static float distance;
	public static float distanceLeft;
	public static float distanceRight;
	/// <summary>
	/// Length of the forward avoidance rays, and the divisor that scales distanceL and distanceR
	/// into wheelAng.
	/// </summary>
	private float forwardDistance = 45.0f;
	private Vector3 direction;
	private float distanceL;
	private float distanceR;
	private bool hitL;
	private bool hitR;
	/// <summary>
	/// Speed cap copied into maxSpeed at Start; accel stays at 1 only while BotControl.speed is
	/// below it.
	/// </summary>
	private float MaxSpeed = 200.0f;
	private float maxSpeed;
	private bool noHit;
	private bool stop;
	private float pastDistance;
	private bool distanceIncrement;
	public GameObject lazerR;
	public GameObject lazerL;
	public GameObject pointL;
	public GameObject pointR;
	public GameObject L;
	public GameObject R;
	public GameObject F;
	public GameObject B;
	private float stopDistance;
	private float speedVectorX;
	private float speedVectorZ;
	private float relativeSpeed;
	public static Collider ignored;
	public GameObject cube;
	public GameObject playerCar;
	private float LDistance;
	private float RDistance;
	private float BDistance;
	private float FDistance;
	private float distanceF;
	private float distanceB;

    void Start()
    {
		maxSpeed = MaxSpeed;
		// Stored in a static field, so the last instance to start sets the collider for every
		// reader.
		ignored = cube.GetComponent<Collider>();
    }

	void Update()
	{
		// Only x and z are used, so the relative speed ignores vertical motion. Example: player
		// velocity (10, 0) and bot velocity (4, 8) give sqrt(6² + 8²) = 10.
		speedVectorX = rigidbody.velocity.x;
		speedVectorZ = rigidbody.velocity.z;

		relativeSpeed = Mathf.Sqrt((VehicleControl.speedVectorX - speedVectorX) * (VehicleControl.speedVectorX - speedVectorX) + (VehicleControl.speedVectorZ - speedVectorZ) * (VehicleControl.speedVectorZ - speedVectorZ));

		// While reversing, accel is left alone here so the reverse values set further down are not
		// cleared.
		if(!OnTriggerSnow.back)
		{
			accel = 0.0F;

        	if(BotControl.speed < maxSpeed)
			{
               accel = 1.0F;
			}

			torque = 50;
		}

		// Both flags are reset every frame and only become true again if a brake or reverse branch
		// below sets them.
		stopLight = false;

		back = false;

		// Latches reverse mode when a rear trigger fires. The clearing test runs after it, so a
		// front contact, or neither side, ends reverse in the same frame.
		if(OnTriggerSnow.backL || OnTriggerSnow.backR)
		{
			OnTriggerSnow.back = true;
		}

		if((!OnTriggerSnow.left && !OnTriggerSnow.right) || OnTriggerSnow.frontL || OnTriggerSnow.frontR)
		{
			OnTriggerSnow.back = false;
		}

		//Meine und Player Position schnappen
		posL = L.transform.position;
        posR = R.transform.position;
		posB = B.transform.position;
        posF = F.transform.position;

        pos = transform.position;

		posPlayer = VehicleControl.carPosition;

		//Entfernungen zum geshapten berechnen
		distance = Mathf.Sqrt((pos.x - posPlayer.x) * (pos.x - posPlayer.x) + (pos.z - posPlayer.z) * (pos.z - posPlayer.z));

        distanceB = Mathf.Sqrt((posB.x - posPlayer.x) * (posB.x - posPlayer.x) + (posB.z - posPlayer.z) * (posB.z - posPlayer.z));
        distanceF = Mathf.Sqrt((posF.x - posPlayer.x) * (posF.x - posPlayer.x) + (posF.z - posPlayer.z) * (posF.z - posPlayer.z));

		LDistance = Mathf.Sqrt((pos.x - VehicleControl.posL.x) * (pos.x - VehicleControl.posL.x) + (pos.z - VehicleControl.posL.z) * (pos.z - VehicleControl.posL.z));
        RDistance = Mathf.Sqrt((pos.x - VehicleControl.posR.x) * (pos.x - VehicleControl.posR.x) + (pos.z - VehicleControl.posR.z) * (pos.z - VehicleControl.posR.z));
        BDistance = Mathf.Sqrt((pos.x - VehicleControl.posB.x) * (pos.x - VehicleControl.posB.x) + (pos.z - VehicleControl.posB.z) * (pos.z - VehicleControl.posB.z));
        FDistance = Mathf.Sqrt((pos.x - VehicleControl.posF.x) * (pos.x - VehicleControl.posF.x) + (pos.z - VehicleControl.posF.z) * (pos.z - VehicleControl.posF.z));

        //Winkel zum Player berechnen
        if (posPlayer.z > pos.z && posPlayer.x >= pos.x)
        {
            angleNear = Mathf.Atan((posPlayer.x - pos.x) / (posPlayer.z - pos.z)) * 180.0f / Mathf.PI;
        }
        if (posPlayer.z < pos.z && posPlayer.x >= pos.x)
        {
            angleNear = 180.0f - Mathf.Atan((posPlayer.x - pos.x) / (pos.z - posPlayer.z)) * 180.0f / Mathf.PI;
        }

        if (posPlayer.z < pos.z && posPlayer.x <= pos.x)
        {
            angleNear = 180.0f + Mathf.Atan((pos.x - posPlayer.x) / (pos.z - posPlayer.z)) * 180.0f / Mathf.PI;
        }

        if (posPlayer.z > pos.z && posPlayer.x <= pos.x)
        {
            angleNear = 360.0f - Mathf.Atan((pos.x - posPlayer.x) / (posPlayer.z - pos.z)) * 180.0f / Mathf.PI;
        }

        if (posPlayer.z == pos.z && posPlayer.x > pos.x)
        {
            angleNear = 90.0f;
        }

        if (posPlayer.z == pos.z && posPlayer.x < pos.x)
        {
            angleNear = 270.0f;
        }

        // Both points aim at the player, and each ray is cut off at the bot's distance to the
        // player, so only a Curb lying between them clears noHit. Other tags are ignored.
        pointL.transform.LookAt(playerCar.transform);
        pointR.transform.LookAt(playerCar.transform);

        noHit = true;
		RaycastHit hitInfoL;
        Ray rayL = new Ray(pointL.transform.position, pointL.transform.forward);
        if (Physics.Raycast(rayL, out hitInfoL, distance))
        {
            if (hitInfoL.transform.tag == "Curb")
            {
                noHit = false;
            }
        }

        RaycastHit hitInfoR;
        Ray rayR = new Ray(pointR.transform.position, pointR.transform.forward);
        if (Physics.Raycast(rayR, out hitInfoR, distance))
        {
            if (hitInfoR.transform.tag == "Curb")
            {
                noHit = false;
            }
        }

        if (noHit)
        {
            angle = angleNear;

			// Braking distance grows with closing speed. Example: relativeSpeed 10 gives 10 * 0.8
			// + 4.5 = 12.5.
			stopDistance = relativeSpeed * 0.8f + 4.5f;

			if(!OnTriggerSnow.back)
			{
	        	// Three branches compare heading to bearing across the 0/360 seam. Example:
	        	// heading 10 and bearing 350 take the first branch, |350 - 360 - 10| = 20 < 25, so
	        	// the bot brakes if distance < stopDistance.
	        	if (transform.eulerAngles.y < 90.0f && angle > 270.0f)
	        	{
		           	if (Mathf.Abs(angle - 360.0f - transform.eulerAngles.y) < maxStopAngle && distance < stopDistance && !distanceIncrement)
		           	{
		                	accel = -1.0F;
		                	stopLight = true;
							back = true;
							torque = 90;
		           	 }
	        	}
	        	else if (transform.eulerAngles.y > 270.0f && angle < 90.0f)
	        	{
		           	if (Mathf.Abs(angle - transform.eulerAngles.y + 360.0f) < maxStopAngle && distance < stopDistance && !distanceIncrement)
		           	{
		                	accel = -1.0F;
		                	stopLight = true;
							back = true;
							torque = 90;
		            	}
	        	}
	        	else
	        	{
	           		if (Mathf.Abs(angle - transform.eulerAngles.y) < maxStopAngle && distance < stopDistance && !distanceIncrement)
	           		{
		                accel = -1.0F;
		                stopLight = true;
						back = true;
						torque = 90;
		            }
	          	}
	        }

	        // Near the player and nearly stopped, the bot holds still. The steer set to 0 here is
	        // replaced by the steering block below whenever back is false.
	        stop = false;
	        if (distance < stopDistance && BotControl.speed < 10)
	        {
	            accel = 0.0F;
	            stop = true;
	            steer = 0.0F;
	        }

			// Wheel angle shrinks as the heading lines up: 1.0 by default, 0.1 within 15 degrees,
			// 0.05 within 5. The 5-degree pass runs second, so it overrides the 15-degree one. The
			// seam handling is the same as for braking.
			wheelAng = 1.0F;
	
			if (transform.eulerAngles.y < 90.0f && angle > 270.0f)
			{
	           	if (Mathf.Abs(angle - 360.0f - transform.eulerAngles.y) < 15.0f)
	           	{
		               	wheelAng = 0.1F;
		           	}
	       	}
	       	else if (transform.eulerAngles.y > 270.0f && angle < 90.0f)
	       	{
	           	if (Mathf.Abs(angle - transform.eulerAngles.y + 360.0f) < 15.0f)
	          	{
		                wheelAng = 0.1F;
		        	}
	       	}
	       	else
	       	{
	          	if (Mathf.Abs(angle - transform.eulerAngles.y) < 15.0f)
	           	{
		               	wheelAng = 0.1F;
	               	}
	            }

			if (transform.eulerAngles.y < 90.0f && angle > 270.0f)
			{
	        	if (Mathf.Abs(angle - 360.0f - transform.eulerAngles.y) < 5.0f)
	           	{
		               	wheelAng = 0.05f;
		            }
	        	}
	        else if (transform.eulerAngles.y > 270.0f && angle < 90.0f)
	       	{
	          	if (Mathf.Abs(angle - transform.eulerAngles.y + 360.0f) < 5.0f)
	            {
		                wheelAng = 0.05f;
		       	}
	       	}
	       	else
	        {
	          	if (Mathf.Abs(angle - transform.eulerAngles.y) < 5.0f)
	          	{
		               	wheelAng = 0.05f;
	               	}
                }

				// Steering toward the bearing is skipped while braking, so the brake frame keeps
				// the previous steer.
				if(!back)
				{
					// For bearings from 1 to 180, a heading between bearing + 1 and bearing + 180
					// steers -1; otherwise the heading is outside the dead band and steers +1.
					// Example: bearing 90 gives heading 120 → -1, heading 60 → +1, heading 300 →
					// +1.
					if (angle <= 180.0f && angle >= o)
		            {
		                if (transform.eulerAngles.y < angle + 180.0f)
		                {
		                    if (transform.eulerAngles.y > angle + o)
		                    {
		                        steer = -1.0F;
		                    }
		                    else
		                    {
		                        if (transform.eulerAngles.y >= angle + 180.0f || transform.eulerAngles.y < angle - o)
		                        {
		                            steer = 1.0F;
		                        }
		                        else
		                        {
		                            steer = 0.0F;
		                        }
		                    }
		                }
		                else
		                {
		                    if (transform.eulerAngles.y >= angle + 180.0f || transform.eulerAngles.y < angle - o)
		                    {
		                        steer = 1.0F;
		                    }
		                    else
		                    {
		                        steer = 0.0F;
		                    }
		                }
		            }

		            // The mirror case for bearings above 180. Example: bearing 270 gives heading
		            // 200 → +1, heading 300 → -1, heading 50 → -1.
		            if (angle > 180.0f && angle <= 360.0f - o)
		            {
		                if (transform.eulerAngles.y > angle - 180.0f)
		                {
		                    if (transform.eulerAngles.y < angle - o)
		                    {
		                        steer = 1.0F;
		                    }
		                    else
		                    {
		                        if (transform.eulerAngles.y <= angle - 180.0f || transform.eulerAngles.y > angle + o)
		                        {
		                            steer = -1.0F;
		                        }
		                        else
		                        {
		                            steer = 0.0F;
		                        }
		                    }
		                }
		                else
		                {
		                    if (transform.eulerAngles.y <= angle - 180.0f || transform.eulerAngles.y > angle + o)
		                    {
		                        steer = -1.0F;
		                    }
		                    else
		                    {
		                        steer = 0.0F;
		                    }
		                }
		            }

					// Bearings within 1 degree of 0 or 360 are handled on their own, so the
					// comparisons above never have to cross the seam.
					if (angle < o)
		            {
		                steer = 0.0F;
		                if (transform.eulerAngles.y <= 180.0f + angle)
		                {
		                    if (transform.eulerAngles.y > angle + o)
		                    {
		                        steer = -1.0F;
		                    }
		                }

		                if (transform.eulerAngles.y > 180.0f + angle)
		                {
		                    if (transform.eulerAngles.y < 360.0f + angle - o)
		                    {
		                        steer = 1.0F;
		                    }
		                }
		            }

		            if (angle > 360.0f - o)
		            {
		                steer = 0.0F;
		                if (transform.eulerAngles.y >= angle - 180.0f)
		                {
		                    if (transform.eulerAngles.y < angle - o)
		                    {
		                        steer = 1.0F;
		                    }
		                }

		                if (transform.eulerAngles.y > angle + o - 360.0f)
		                {
		                    if (transform.eulerAngles.y < angle - 180.0f)
		                    {
		                        steer = -1.0F;
		                    }
		            	}
		        	}
				}

	// This is still inside the noHit branch. Reversing steers +1 when the left marker is nearer
	// the player, otherwise -1, with reduced torque.
	if(OnTriggerSnow.back)
			{
				distanceLeft = Mathf.Sqrt((posL.x - posPlayer.x) * (posL.x - posPlayer.x) + (posL.z - posPlayer.z) * (posL.z - posPlayer.z));
				distanceRight = Mathf.Sqrt((posR.x - posPlayer.x) * (posR.x - posPlayer.x) + (posR.z - posPlayer.z) * (posR.z - posPlayer.z));

				accel = -1.0F;
				torque = 30;

				if(distanceLeft < distanceRight)
				{
					steer = 1.0F;
				}
				else
				{
					steer = -1.0F;
				}

				stopLight = true;

				back = true;
			}
        }

        // A curb blocks the line to the player, so the bot switches to obstacle avoidance. Steer
        // starts at 0 and is only changed by ray hits or wall flags.
        if (!noHit)
	   {
			hitL = false;
			hitR = false;

			steer = 0.0F;

        	RaycastHit lazerHitL;
        	Ray rayL2 = new Ray(lazerL.transform.position, lazerL.transform.forward);
        	// Forward rays are cast up to forwardDistance. A BotCar hit counts as twice as far
        	// away, up to the ray's length, so other cars cause less swerving than curbs do.
        	if (Physics.Raycast(rayL2, out lazerHitL, forwardDistance))
        	{
        	    	if (lazerHitL.transform.tag == "Curb" || lazerHitL.transform.tag == "BotCar")
        	    	{
        	        	hitL = true;
        	        	distanceL = lazerHitL.distance;
        	        	if(lazerHitL.transform.tag == "BotCar")
        	        	{
        	    			distanceL = Mathf.Min(distanceL * 2, forwardDistance);
        	    		}
        	    	}
        	}
  
        	RaycastHit lazerHitR;
        	Ray rayR2 = new Ray(lazerR.transform.position, lazerR.transform.forward);
        	if (Physics.Raycast(rayR2, out lazerHitR, forwardDistance))
        	{
        	    	if (lazerHitR.transform.tag == "Curb" || lazerHitR.transform.tag == "BotCar")
        	    	{
        	        	hitR = true;
        	        	distanceR = lazerHitR.distance;
        	        	if(lazerHitR.transform.tag == "BotCar")
        	        	{
        	    			distanceR = Mathf.Min(distanceR * 2, forwardDistance);
        	    		}
        	    	}
        	}

			// A left hit steers right (+1) and a right hit steers left (-1). When both sides hit,
			// the block below lets the nearer obstacle decide.
			if(hitL)
			{
				steer = 1.0F;
				// The wheel angle shrinks as the obstacle gets farther away. A hit at 0 gives 1.0.
				// A hit at 45 gives 1 - 0.98 = 0.02, as does a BotCar at 30, counted as 45.
				wheelAng = 1.0F - 0.98f * (distanceL/forwardDistance);
			}

			if(hitR)
			{
				steer = -1.0F;
				wheelAng = 1.0F - 0.98f * (distanceR/forwardDistance);
			}

			if(hitL && hitR)
			{
				steer = 0.0F;
				if(distanceL < distanceR)
				{
					steer = 1.0F;
					wheelAng = 1.0F - 0.98f * (distanceL/forwardDistance);
				}
				if(distanceL > distanceR)
				{
					steer = -1.0F;
					wheelAng = 1.0F - 0.98f * (distanceR/forwardDistance);
				}
				// Distances within 0.05 count as equal and drive straight. With exactly equal
				// distances, wheelAng keeps the value from the right-hit step.
				if(Mathf.Abs(distanceL - distanceR) < 0.05f)
				{
					steer = 0.0F;
				}
			}

			// Wall side flags force a full turn to -1 and override every ray decision above.
			if((Wall.sideL && !Wall.sideL1) || (Wall.sideR && !Wall.sideR1))
			{
				steer = -1.0F;
				wheelAng = 1.0f;
			}

			// When reversing, the car moves backwards, so each steer sign is flipped. The 0.9
			// factor leaves more wheel angle: a hit at 45 gives 0.1 instead of 0.02.
			if(OnTriggerSnow.back)
			{
				accel = -1.0f;
				torque = 30;
				stopLight = true;
				back = true;
				if(hitL)
				{
					steer = -1.0F;
					wheelAng = 1.0F - 0.9f * (distanceL/forwardDistance);
				}
				if(hitR)
				{
					steer = 1.0F;
					wheelAng = 1.0F - 0.9f * (distanceR/forwardDistance);
				}
				if(hitL && hitR)
				{
					steer = 0.0F;
					if(distanceL < distanceR)
					{
						steer = -1.0F;
						wheelAng = 1.0F - 0.9f * (distanceL/forwardDistance);
					}
					if(distanceL > distanceR)
					{
						steer = 1.0F;
						wheelAng = 1.0F - 0.9f * (distanceR/forwardDistance);
					}
				}
				if((Wall.sideL && !Wall.sideL1) || (Wall.sideR && !Wall.sideR1))
				{
					steer = 1.0f;
					wheelAng = 1.0f;
				}
			}
		}

		// Checked last, so a win stops acceleration and steering whatever was decided above.
		// Torque and the back and stopLight flags are left as set.
		if(Win.win)
		{
			accel = 0.0f;
			steer = 0.0f;
		}
	}

	void OnTriggerEnter(Collider collider)
	{

	}

	void OnTriggerStay(Collider coll)
	{

	}
}
