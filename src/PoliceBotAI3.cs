/*
 * Drives a pursuing bot car each frame by writing its control outputs (accel, steer, wheelAng,
 * torque, back, stopLight) into public static fields. Update measures flat x-z distances to the
 * player's car and casts a ray toward it. If no curb blocks that line, the car either follows
 * alongside the player or steers toward the player's bearing; otherwise it avoids obstacles using
 * two forward rays. The trigger callbacks set zone flags by collider name, and Update reads them
 * on later frames. Reversing is driven by OnTriggerSnow.back3, which Update sets and clears
 * itself, and the Win.win check comes last so it overrides everything.
 */
using UnityEngine;

public class PoliceBotAI3 : MonoBehaviour
{
	Vector3 pos;
	Vector3 posF;
	Vector3 posB;
	Vector3 posL;
	Vector3 posR;
	Vector3 posPlayer;
	/// <summary>
	/// Steering magnitude. Update sets it to 1, 0.1, 0.05 or a ray-distance value; steer holds only
	/// the sign. Because these fields are static, every PoliceBotAI3 instance shares them.
	/// </summary>
	public static float wheelAng;
	public static bool back;
	public static bool stopLight;
	public static float torque;
	public static float angle;
	public static float angleNear;
	public static float steer;
	public static float accel;
	/// <summary>
	/// Flat x-z distance from this car to the player. It is recomputed partway through Update, so
	/// checks before that point use the previous frame's value.
	/// </summary>
	public static float distance;
	Vector3 direction;
	float forwardDistance;
	float distanceL;
	float distanceR;
	bool hitL;
	bool hitR;
	float maxSpeed;
	public GameObject lazerR;
	public GameObject lazerL;
	public GameObject sideLazerL;
	public GameObject sideLazerR;
	public GameObject point;
	public GameObject sideR;
	public GameObject sideL;
	bool noHit;
	bool chase;
	bool forwardChase;
	bool distanceIncrement;
	float pastDistance;
	public static bool backChase;
	bool stop;
	public static bool centreL;
	public static bool centreR;
	public static bool forwardLimit;
	public static bool backLimit;
	bool left;
	bool right;
	public static bool pressingL;
	public static bool pressingR;
	public static Collider ignored;
	public GameObject cube;
	/// <summary>
	/// Tolerance in degrees around the target angle; inside it the pursuit steering gives 0.
	/// </summary>
	float o = 1.0f;
	float LDistance;
	float RDistance;
	float BDistance;
	float FDistance;
	public GameObject L;
	public GameObject R;
	public GameObject F;
	public GameObject B;
	/// <summary>
	/// Reach of the forward avoidance rays and the divisor in the wheelAng scaling.
	/// nearForwardDistance replaces it while the car is near a side or centre zone.
	/// </summary>
	float maxForwardDistance = 45.0f;
	float nearForwardDistance = 1.0f;
	float distanceF;
	float distanceB;
	float sideDistance = 20.0f;

	public GameObject playerCar;

	float MaxSpeed = 220.0f;
	/// <summary>
	/// Headings within chaseAngle of the player's heading count as moving the same way. A bearing
	/// more than forwardChaseAngle off the bot's nose sets forwardChase.
	/// </summary>
	float chaseAngle = 120.0f;
	float forwardChaseAngle = 90.0f;
	float chaseBrakeAngle = 8.0f;
	float correctionAngle = 10.0f;
	public static float distanceLeft;
	public static float distanceRight;

	void Start ()
	{
		maxSpeed = MaxSpeed;
		ignored = cube.GetComponent<Collider> ();
		forwardLimit = false;
		backLimit = false;
		centreL = false;
		centreR = false;
		pressingL = false;
		pressingR = false;
		// With backChase true at start, the stop rules below stay off until a ForwardTrigger is
		// entered.
		backChase = true;
	}

	void Update ()
	{
		posL = L.transform.position;
		posR = R.transform.position;
		// When not reversing, the car accelerates fully until it reaches maxSpeed. The reversing
		// blocks later replace accel and torque.
		if (OnTriggerSnow.back3 == false) {
			accel = 0;
			if (BotControl3.speed < maxSpeed) {
				accel = 1;
			}
			torque = 53;
		}
		
		
		// back3 is set first and then may be cleared, so clearing wins. For example, backL3 and
		// frontL3 both true leaves back3 false.
		if (OnTriggerSnow.backL3 == true || OnTriggerSnow.backR3 == true) {
			OnTriggerSnow.back3 = true;
		}
		if ((OnTriggerSnow.left3 == false && OnTriggerSnow.right3 == false) || OnTriggerSnow.frontL3 == true || OnTriggerSnow.frontR3 == true) {
			OnTriggerSnow.back3 = false;
		}
		
		// The stop rules apply only while backChase is false: the player is braking, the bot is
		// more than 10 faster than the player, or it is over 20 away. A stopped car brakes until
		// its speed drops below 10, then coasts with accel 0.
		stop = false;
		if (VehicleControl.accel == -1 && backChase == false) {
			stop = true;
		}
		if (BotControl3.speed > VehicleControl.speed + 10 && backChase == false) {
			stop = true;
		}
		
		if (backChase == false && distance > 20.0f) {
			stop = true;
		}
		if (stop == true) {
			accel = -1;
			if (BotControl3.speed < 10.0f) {
				accel = 0.0f;
			}
		}
		
		// Beyond 100 units the pursuit from behind restarts. maxSpeed returns to MaxSpeed, but the
		// follow-alongside code may lower it again later in the same frame.
		if (distance > 100) {
			backChase = true;
		}
		if (backChase == true) {
			maxSpeed = MaxSpeed;
		}
		
		// Per-frame resets. The pressing flags clear only once the previous distance exceeds 8, so
		// they stay latched while the car is close.
		stopLight = false;
		back = false;
		forwardDistance = maxForwardDistance;
		if (distance > 8) {
			pressingL = false;
			pressingR = false;
		}
		
		posB = B.transform.position;
		posF = F.transform.position;
		pos = transform.position;
		posPlayer = VehicleControl.carPosition;
		
		pastDistance = distance;
		// The y axis is ignored, so height differences never change these distances.
		distance = Mathf.Sqrt ((pos.x - posPlayer.x) * (pos.x - posPlayer.x) + (pos.z - posPlayer.z) * (pos.z - posPlayer.z));
		distanceB = Mathf.Sqrt ((posB.x - posPlayer.x) * (posB.x - posPlayer.x) + (posB.z - posPlayer.z) * (posB.z - posPlayer.z));
		distanceF = Mathf.Sqrt ((posF.x - posPlayer.x) * (posF.x - posPlayer.x) + (posF.z - posPlayer.z) * (posF.z - posPlayer.z));
		
		
		LDistance = Mathf.Sqrt ((pos.x - VehicleControl.posL.x) * (pos.x - VehicleControl.posL.x) + (pos.z - VehicleControl.posL.z) * (pos.z - VehicleControl.posL.z));
		RDistance = Mathf.Sqrt ((pos.x - VehicleControl.posR.x) * (pos.x - VehicleControl.posR.x) + (pos.z - VehicleControl.posR.z) * (pos.z - VehicleControl.posR.z));
		BDistance = Mathf.Sqrt ((pos.x - VehicleControl.posB.x) * (pos.x - VehicleControl.posB.x) + (pos.z - VehicleControl.posB.z) * (pos.z - VehicleControl.posB.z));
		FDistance = Mathf.Sqrt ((pos.x - VehicleControl.posF.x) * (pos.x - VehicleControl.posF.x) + (pos.z - VehicleControl.posF.z) * (pos.z - VehicleControl.posF.z));
		
		// Only a Curb hit between this car and the player switches to obstacle avoidance. Any
		// other tag, or no hit within distance, keeps the pursuit logic.
		point.transform.LookAt (playerCar.transform);
		noHit = true;
		RaycastHit hit;
		Ray downRay4 = new Ray (point.transform.position, point.transform.forward);
		if (Physics.Raycast (downRay4, out hit, distance)) {
			if (hit.transform.tag == "Curb") {
				noHit = false;
			}
		}
		if (noHit == true) {
			// angleNear is the bearing to the player in degrees: 0 along +z and 90 along +x,
			// clockwise, like eulerAngles.y. For dx=1, dz=-1 the second case gives 180-45=135. For
			// dx=0, dz>0 both the first and fourth cases match and the fourth wins with 360. If
			// the two positions coincide, the value is left unchanged.
			if (posPlayer.z > pos.z && posPlayer.x >= pos.x) {
				angleNear = (Mathf.Atan ((posPlayer.x - pos.x) / (posPlayer.z - pos.z))) * 180 / 3.141592653589793238f;
			}
			if (posPlayer.z < pos.z && posPlayer.x >= pos.x) {
				angleNear = 180 - (Mathf.Atan ((posPlayer.x - pos.x) / (pos.z - posPlayer.z))) * 180 / 3.141592653589793238f;
			}
			if (posPlayer.z < pos.z && posPlayer.x <= pos.x) {
				angleNear = 180 + (Mathf.Atan ((pos.x - posPlayer.x) / (pos.z - posPlayer.z))) * 180 / 3.141592653589793238f;
			}
			if (posPlayer.z > pos.z && posPlayer.x <= pos.x) {
				angleNear = 360 - (Mathf.Atan ((pos.x - posPlayer.x) / (posPlayer.z - pos.z))) * 180 / 3.141592653589793238f;
			}
			if (posPlayer.z == pos.z && posPlayer.x > pos.x) {
				angleNear = 90;
			}
			if (posPlayer.z == pos.z && posPlayer.x < pos.x) {
				angleNear = 270;
			}
			
			distanceIncrement = false;
			if (pastDistance < distance) {
				distanceIncrement = true;
			}
			// forwardChase is true when the player's bearing is more than 90° from the bot's
			// heading. The 360 adjustments handle wraparound: heading 10 and bearing 350 give
			// |350-360-10| = 20, so it stays false.
			forwardChase = false;
			if (transform.eulerAngles.y < 90 && angleNear > 270) {
				if (Mathf.Abs (angleNear - 360 - transform.eulerAngles.y) > forwardChaseAngle) {
					forwardChase = true;
				}
			}			
			else if (transform.eulerAngles.y > 270 && angleNear < 90) {
				if (Mathf.Abs (angleNear - transform.eulerAngles.y + 360) > forwardChaseAngle) {
					forwardChase = true;
				}
			} else {
				if (Mathf.Abs (angleNear - transform.eulerAngles.y) > forwardChaseAngle) {
					forwardChase = true;
				}
			}
			
			// The same wraparound comparison, applied to the player's heading rather than the
			// bearing.
			chase = false;
			if (transform.eulerAngles.y < 90 && VehicleControl.carRotation > 270) {
				if ((Mathf.Abs (VehicleControl.carRotation - 360 - transform.eulerAngles.y)) < chaseAngle) {
					chase = true;
				}
			} else if (transform.eulerAngles.y > 270 && VehicleControl.carRotation < 90) {
				if ((Mathf.Abs (VehicleControl.carRotation - transform.eulerAngles.y + 360)) < chaseAngle) {
					chase = true;
				}
			} else {
				if ((Mathf.Abs (VehicleControl.carRotation - transform.eulerAngles.y)) < chaseAngle) {
					chase = true;
				}
			}
			
			// In follow-alongside mode, steer is not recomputed and keeps its last value unless a
			// pressing flag sets it.
			if (forwardChase == true && chase == true) {
				if (distance > 12) {
					maxSpeed = VehicleControl.speed - 6;
				}
				// Any side or centre contact shortens the avoidance rays to 1 unit.
				if (Side.sideL3L == true || Side.sideR3L == true || Side.sideL3R == true || Side.sideR3R == true || centreL == true || centreR == true) {
					forwardDistance = nearForwardDistance;
				}
				// In the left zone, the target angle is the player's heading offset by
				// correctionAngle and wrapped into 0–360. For example, carRotation 5 with sideL3L
				// gives 5-10+360 = 355.
				if (left == true) {
					
					
					if (Side.sideL3L == true) {
						if (VehicleControl.carRotation >= correctionAngle) {
							angle = VehicleControl.carRotation - correctionAngle;
						} else {
							angle = VehicleControl.carRotation - correctionAngle + 360;
						}
					}
					if (Side.sideR3L == true) {
						if (VehicleControl.carRotation < 360 - correctionAngle) {
							angle = VehicleControl.carRotation + correctionAngle;
						} else {
							angle = VehicleControl.carRotation + correctionAngle - 360;
						}
					}
					// When centred with no side contact, the car matches the player's heading and
					// speed exactly.
					if (Side.sideL3L == false && Side.sideR3L == false && centreL == true) {
						angle = VehicleControl.carRotation;
						maxSpeed = VehicleControl.speed;
					}
					
					// pressingL latches once the two headings are within 10°, using the same
					// wraparound cases.
					if (transform.eulerAngles.y < 90 && VehicleControl.carRotation > 270) {
						if ((Mathf.Abs (VehicleControl.carRotation - 360 - transform.eulerAngles.y)) < 10) {
							pressingL = true;
						}
					}					
					else if (transform.eulerAngles.y > 270 && VehicleControl.carRotation < 90) {
						if ((Mathf.Abs (VehicleControl.carRotation - transform.eulerAngles.y + 360)) < 10) {
							pressingL = true;
						}
					} else {
						if ((Mathf.Abs (VehicleControl.carRotation - transform.eulerAngles.y)) < 10) {
							pressingL = true;
						}
					}
				}
				if (right == true) {
					
					if (Side.sideL3R == true) {
						if (VehicleControl.carRotation >= correctionAngle) {
							angle = VehicleControl.carRotation - correctionAngle;
						} else {
							angle = VehicleControl.carRotation - correctionAngle + 360;
						}
					}
					if (Side.sideR3R == true) {
						if (VehicleControl.carRotation < 360 - correctionAngle) {
							angle = VehicleControl.carRotation + correctionAngle;
						} else {
							angle = VehicleControl.carRotation + correctionAngle - 360;
						}
					}
					if (Side.sideL3R == false && Side.sideR3R == false && centreR == true) {
						angle = VehicleControl.carRotation;
						maxSpeed = VehicleControl.speed;
					}
					
					if (transform.eulerAngles.y < 90 && VehicleControl.carRotation > 270) {
						if ((Mathf.Abs (VehicleControl.carRotation - 360 - transform.eulerAngles.y)) < 10) {
							pressingR = true;
						}
					} else if (transform.eulerAngles.y > 270 && VehicleControl.carRotation < 90) {
						if ((Mathf.Abs (VehicleControl.carRotation - transform.eulerAngles.y + 360)) < 10) {
							pressingR = true;
						}
					} else {
						if ((Mathf.Abs (VehicleControl.carRotation - transform.eulerAngles.y)) < 10) {
							pressingR = true;
						}
					}
				}
				// If both limits are set, backLimit wins because it runs second, giving a cap 4
				// above the player's speed.
				if (left == true || right == true) {
					if (forwardLimit == true) {
						maxSpeed = VehicleControl.speed - 4;
					}
					if (backLimit == true) {
						maxSpeed = VehicleControl.speed + 4;
					}
				}
				// pressingR is checked last, so if both flags are latched, steer is -1.
				if (pressingL == true) {
					steer = 1.0f;
				}
				if (pressingR == true) {
					steer = -1.0f;
				}
				
			} else {
				// In pursuit mode the car aims at the bearing. wheelAng narrows to 0.1 within 15°
				// and 0.05 within 5°, and the second check overrides the first. Heading 100 with
				// angle 108 gives 0.1.
				angle = angleNear;	
				wheelAng = 1;
				if (transform.eulerAngles.y < 90 && angle > 270) {
					if ((Mathf.Abs (angle - 360 - transform.eulerAngles.y)) < 15) {
						wheelAng = 0.1f;
					}
				}
				else if (transform.eulerAngles.y > 270 && angle < 90) {
					if ((Mathf.Abs (angle - transform.eulerAngles.y + 360)) < 15) {
						wheelAng = 0.1f;
					}
				} else {
					if ((Mathf.Abs (angle - transform.eulerAngles.y)) < 15) {
						wheelAng = 0.1f;
					}
				}
				
				if (transform.eulerAngles.y < 90 && angle > 270) {
					if ((Mathf.Abs (angle - 360 - transform.eulerAngles.y)) < 5) {
						wheelAng = 0.05f;
					}
				}				
				else if (transform.eulerAngles.y > 270 && angle < 90) {
					if ((Mathf.Abs (angle - transform.eulerAngles.y + 360)) < 5) {
						wheelAng = 0.05f;
					}
				} else {
					if ((Mathf.Abs (angle - transform.eulerAngles.y)) < 5) {
						wheelAng = 0.05f;
					}
				}
				if (back == false) {
					// For angle 90, heading 150 gives -1, heading 30 or 300 gives 1, and heading
					// 90.5 falls inside the tolerance and gives 0.
					if (angle <= 180 && angle >= o) {
						
						if (transform.eulerAngles.y < angle + 180 && transform.eulerAngles.y > angle + o) {
							steer = -1.0f;
						} else if (transform.eulerAngles.y >= angle + 180 || transform.eulerAngles.y < angle - o) {
							steer = 1.0f;
						} else {
							steer = 0;
						}
						
					}
					// For angle 270, heading 200 gives 1, while heading 300 or 60 gives -1.
					if (angle > 180 && angle <= 360 - o) {
						
						if (transform.eulerAngles.y > angle - 180 && transform.eulerAngles.y < angle - o) {
							steer = 1.0f;
						} else if (transform.eulerAngles.y <= angle - 180 || transform.eulerAngles.y > angle + o) {
							steer = -1.0f;
						} else {
							steer = 0;
						}
						
					}
					// Near 0 or 360 the default is 0, so any heading not covered by the inner
					// tests leaves the wheels straight.
					if (angle < o) {
						steer = 0;
						if (transform.eulerAngles.y <= 180 + angle) {
							if (transform.eulerAngles.y > angle + o) {
								steer = -1.0f;
							}
						}
						if (transform.eulerAngles.y > 180 + angle) {
							if (transform.eulerAngles.y < 360 + angle - o) {
								steer = 1.0f;
							}
						}
					}
					
					if (angle > 360 - o) {
						steer = 0;
						if (transform.eulerAngles.y >= angle - 180) {
							if (transform.eulerAngles.y < angle - o) {
								steer = 1.0f;
							}
						}
						if (transform.eulerAngles.y > angle + o - 360) {
							if (transform.eulerAngles.y < angle - 180) {
								steer = -1.0f;
							}
						}
						
					}
				}
			}
			// While reversing, the car steers with full lock toward whichever of the L and R
			// markers is nearer the player. This overrides the steering computed above.
			if (OnTriggerSnow.back3 == true) {
				distanceLeft = Mathf.Sqrt ((posL.x - posPlayer.x) * (posL.x - posPlayer.x) + (posL.z - posPlayer.z) * (posL.z - posPlayer.z));
				distanceRight = Mathf.Sqrt ((posR.x - posPlayer.x) * (posR.x - posPlayer.x) + (posR.z - posPlayer.z) * (posR.z - posPlayer.z));
				accel = -1.0f;
				torque = 30;
				if (distanceLeft < distanceRight) {
					steer = 1;
				} else {
					steer = -1;
				}
				stopLight = true;
				back = true;
			}
		}
		
		// Obstacle avoidance starts from steer 0 each frame. Only Curb and BotCar hits within
		// forwardDistance count.
		if (noHit == false) {
			hitL = false;
			hitR = false;
			steer = 0;
			RaycastHit hitL1;
			RaycastHit hitR1;
			Ray downRay = new Ray (lazerL.transform.position, lazerL.transform.forward);
			if (Physics.Raycast (downRay, out hitL1, forwardDistance)) {
				if (hitL1.transform.tag == "Curb" || hitL1.transform.tag == "BotCar") {
					hitL = true;
					distanceL = hitL1.distance;
					if (hitL1.transform.tag == "BotCar") {
						distanceL = Mathf.Min (distanceL * 2, maxForwardDistance);
					}
				}
			}
			
			Ray downRay1 = new Ray (lazerR.transform.position, lazerR.transform.forward);
			if (Physics.Raycast (downRay1, out hitR1, forwardDistance)) {
				if (hitR1.transform.tag == "Curb" || hitR1.transform.tag == "BotCar") {
					hitR = true;
					distanceR = hitR1.distance;
					if (hitR1.transform.tag == "BotCar") {
						distanceR = Mathf.Min (distanceR * 2, maxForwardDistance);
					}
				}
			}
			if (hitL == true) {
				steer = 1;
				// Nearer hits give sharper steering. A hit at 0 gives 1, at 22.5 gives 0.55, and
				// at 45 gives 0.1. A BotCar distance is doubled, up to 45, so a car 10 away steers
				// like a curb 20 away (0.6).
				wheelAng = 1 - 0.9f * (distanceL / maxForwardDistance);
			}
			// If both rays hit, the right-ray values set here are reconciled in the block below.
			if (hitR == true) {
				steer = -1;
				wheelAng = 1 - 0.9f * (distanceR / maxForwardDistance);
			}
			// The car steers away from the nearer hit. For example, distanceL 5 and distanceR 10
			// give steer 1 and wheelAng 1-0.9×5/45 = 0.9. Within 0.05 the steer becomes 0 but
			// wheelAng keeps the right-ray value.
			if (hitL == true && hitR == true) {
				steer = 0;
				if (distanceL < distanceR) {
					steer = 1;
					wheelAng = 1 - 0.9f * (distanceL / maxForwardDistance);
				}
				if (distanceL > distanceR) {
					steer = -1;
					wheelAng = 1 - 0.9f * (distanceR / maxForwardDistance);
				}
				if (Mathf.Abs (distanceL - distanceR) < 0.05f)
					steer = 0;
			}
			
			
			// Wall contact overrides the ray result with full lock at -1.
			if ((Wall.sideL == true && Wall.sideL3 == false) || (Wall.sideR == true && Wall.sideR3 == false)) {
				steer = -1;
				wheelAng = 1;
			}
			
			// When reversing, the steering signs are mirrored, and wheelAng is scaled by the
			// current ray reach rather than the full 45.
			if (OnTriggerSnow.back3 == true) {
				accel = -1.0f;
				torque = 30;
				stopLight = true;
				back = true;
				if (hitL == true) {
					steer = -1;
					wheelAng = 1 - 0.9f * (distanceL / forwardDistance);
				}
				if (hitR == true) {
					steer = 1;
					wheelAng = 1 - 0.9f * (distanceR / forwardDistance);
				}
				if (hitL == true && hitR == true) {
					steer = 0;
					if (distanceL < distanceR) {
						steer = -1;
						wheelAng = 1 - 0.9f * (distanceL / forwardDistance);
					}
					if (distanceL > distanceR) {
						steer = 1;
						wheelAng = 1 - 0.9f * (distanceR / forwardDistance);
					}
				}
				if ((Wall.sideL == true && Wall.sideL3 == false) || (Wall.sideR == true && Wall.sideR3 == false)) {
					steer = 1;
					wheelAng = 1;
				}
			}
		}
		// This check comes last so that a win always leaves the car coasting straight.
		if (Win.win == true) {
			accel = 0;
			steer = 0;
		}
	}

	/// <summary>
	/// Flags are matched by exact object name. BackTrigger and ForwardTrigger toggle backChase, and
	/// the zone flags stay set until OnTriggerExit clears them.
	/// </summary>
	void OnTriggerEnter (Collider collider)
	{
		if (collider.transform.name == "BackTrigger") {
			backChase = true;
		}
		if (collider.transform.name == "ForwardTrigger") {
			backChase = false;
		}

		if (collider.transform.name == "3CentreL") {
			centreL = true;
		}
		if ( collider.transform.name == "3CentreR") {
			centreR = true;
		}
		if (collider.transform.name == "3Back") {
			backLimit = true;
		}
		if (collider.transform.name == "3Forward") {
			forwardLimit = true;
		}
		if (collider.transform.name == "3Left") {
			left = true;
		}
		if (collider.transform.name == "3Right") {
			right = true;
		}
	}

	void OnTriggerStay (Collider coll)
	{
	}

	/// <summary>
	/// Only the zone flags are cleared here. backChase keeps its value until another trigger sets
	/// it or the distance exceeds 100.
	/// </summary>
	void OnTriggerExit (Collider coll)
	{
		if (coll.gameObject.name == "3CentreL") {
			centreL = false;
		}
		if (coll.gameObject.name == "3CentreR") {
			centreR = false;
		}
		if (coll.transform.name == "3Back") {
			backLimit = false;
		}
		if (coll.transform.name == "3Forward") {
			forwardLimit = false;
		}
		if (coll.transform.name == "3Left") {
			left = false;
		}
		if (coll.transform.name == "3Right") {
			right = false;
		}
	}
}
