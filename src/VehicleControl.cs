/*
 * Drives the player's car each physics step from on-screen buttons, the keyboard axis and tilt or
 * steering-wheel input, turning them into motor torque, brake torque, steering angle and friction
 * on four generated WheelColliders. Start builds a WheelData record per wheel and sets suspension
 * and friction. Update computes speed in km/h, which the next FixedUpdate reads, and handles
 * per-level aiming and marker positions. FixedUpdate reads input, runs the automatic gearbox,
 * smooths engine RPM, scales torque by an efficiency table, and moves wheel visuals, particles and
 * audio. Many public static fields publish car state and trigger results for other scripts.
 */
using System;
using UnityEngine;

public class VehicleControl : MonoBehaviour
{
	/// <summary>
	/// Set true in OnTriggerStay and false in OnTriggerExit for objects named
	/// TouchL/TouchR/CubeL/CubeR with tag "1". The 2 and 3 suffixed sets do the same for tags "2"
	/// and "3".
	/// </summary>
	public static bool backR = false;
	public static bool backL = false;
	public static bool left = false;
	public static bool right = false;
	public static bool backR2 = false;
	public static bool backL2 = false;
	public static bool left2 = false;
	public static bool right2 = false;
	public static bool backR3 = false;
	public static bool backL3 = false;
	public static bool left3 = false;
	public static bool right3 = false;
	
	/// <summary>
	/// True only in a FixedUpdate where the brake button is held, because it is cleared before that
	/// check on every step.
	/// </summary>
	public static bool stopLight = false;
	
	/// <summary>
	/// Links a visual wheel transform to its generated collider object. rotation holds the
	/// accumulated spin angle in degrees. curY is the visual wheel's starting local height, used as
	/// the upper clamp for suspension travel.
	/// </summary>
	class WheelData
	{
		public Transform transform;
		public GameObject go;
		public WheelCollider col;
		public Vector3 startPos;
		public float rotation;
		public float maxSteer;
		public bool motor;
		public float curY;
	}

	public static int field = 1;
	
	public static float steer;
	
	public static bool rightDirect = false;
	
	public static bool accelPressed = false;
	
	public static bool crash = false;
	
	public static Collider ignored;
	
	public GameObject cube;
	
	public static Collider carCollider;
	
	/// <summary>
	/// Records the car's pose at the moment the level 2 explosion sets fail.
	/// </summary>
	public static Vector3 destroyed;
	
	public static Quaternion des;
	
	/// <summary>
	/// Selects the steering source in FixedUpdate: 0 reads accelerometer tilt, 1 reads
	/// Wheel.wheelAngle.
	/// </summary>
	public static int sw = 1;
	
	public GameObject policeMan;
	
	public GameObject enemyCar;
	
	public GameObject empty;
	
	public GameObject point;
	
	public GameObject pointL;
	
	public GameObject pointR;
	
	float yMan = 0;
	
	Vector3 posPoint;
	
	Vector3 posPointL;
	
	Vector3 posPointR;
	
	/// <summary>
	/// Horizontal (XZ-only) distances from point to pointL and pointR, refreshed each level 1
	/// Update.
	/// </summary>
	float distanceL;
	
	float distanceR;
	
	float delay;
	
	public static bool fireConsent = false;
	
	/// <summary>
	/// Refreshed every FixedUpdate so other scripts can read the car's pose and velocity.
	/// </summary>
	public static Vector3 carPosition = new Vector3();
	
	public static float carRotation;
	
	public static float speedVectorX;

	public static float speedVectorZ;

	AudioSource source;
	
	public static int swCam;
	
	/// <summary>
	/// True in steps where the brake button is held; it blocks the full-throttle case of the wheel
	/// smoke test.
	/// </summary>
	bool back = false;

	public static bool fail = false;
	
	private float direct;
	
	float y;

	public Camera camera;
	
	/// <summary>
	/// Set by OnTriggerEnter and cleared by OnTriggerExit, matched by collider name only.
	/// </summary>
	public static bool touchBL;
	
	public static bool touchBR;
	
	public static bool touchFL;
	
	public static bool touchFR;
	
	public GameObject L;
	
	public GameObject R;
	
	public GameObject B;
	
	public GameObject F;

	/// <summary>
	/// Copied from L, R, B and F in each Update, on level 4 only.
	/// </summary>
	public static Vector3 posL;

	public static Vector3 posR;
	
	public static Vector3 posB;
	
	public static Vector3 posF;
	
	public Button accelBut;
	
	public Button brakeBut;
	
	public Button backView;
	
	public static bool viewPressed = false;

	public bool showNormalGizmos;


/// <summary>
/// Static fields keep their values across scene loads, so the shared input and sensor flags are
/// reset here before play starts.
/// </summary>
void Start()
	{
		field = 1;
		fail = false;
		steer = 0f;
		accel = 0f;
		backL = false;
		backR = false;
		left = false;
		right = false;
		backL2 = false;
		backL3 = false;
		backR2 = false;
		backR3 = false;
		left2 = false;
		right2 = false;
		left3 = false;
		right3 = false;
		source = (AudioSource)GetComponent(typeof(AudioSource));
		
		ignored = cube.GetComponent<Collider>();
		carCollider = GetComponent<Collider>();
		if (checkForActive1 != null)
			checkForActive1.SetActive(true);
		// The center-of-mass height depends on the level and is pushed to the rigidbody on every
		// FixedUpdate. Levels without a branch keep the inspector value.
		if (BotControl.lvl == 1)
		{
			shiftCentre.y = -1.3f;
		}
		if (BotControl.lvl == 2)
		{
			shiftCentre.y = -0.8f;
		}
		if (BotControl.lvl == 3)
		{
			shiftCentre.y = -1.5f;
		}
		if (BotControl.lvl == 4)
		{
			shiftCentre.y = -0.1f;
		}
		if (BotControl.lvl == 5)
		{
			shiftCentre.y = -1.6f;
		}
		if (BotControl.lvl == 6)
		{
			shiftCentre.y = -0.6f;
		}
		// Order matters: indices 0 and 1 are the front wheels and 2 and 3 the back. FixedUpdate
		// picks axles by comparing against these slots, and the particle code treats currentWheel
		// > 1 as the rear.
		wheels = new WheelData[4];
		
		// Front wheels receive steering as their motor flag and back wheels receive motor. Front
		// drive therefore powers only the front pair, Back only the rear, and All powers all four.
		// Only the front pair ever gets a nonzero maxSteer.
		bool steering = wheelDrive == JWheelDrive.Front || wheelDrive == JWheelDrive.All;
		bool motor = wheelDrive == JWheelDrive.Back || wheelDrive == JWheelDrive.All;
		wheels[0] = SetWheelParams(wheelFR, maxSteerAngle, steering, wheelFR.localPosition.y);
		wheels[1] = SetWheelParams(wheelFL, maxSteerAngle, steering, wheelFL.localPosition.y);
		wheels[2] = SetWheelParams(wheelBR, 0, motor, wheelBR.localPosition.y);
		wheels[3] = SetWheelParams(wheelBL, 0, motor, wheelBL.localPosition.y);
		
		foreach(WheelData wheel in wheels)
		{
			WheelCollider col = wheel.col;
			
			
			col.suspensionDistance = suspensionDistance;
			
			
			JointSpring spring = col.suspensionSpring;
			spring.spring = springs;
			spring.damper = dampers;
			col.suspensionSpring = spring;
			
			// With AutomaticWheelRadius false, the fixed wheelRadius replaces the radius copied in
			// SetWheelParams.
			if (!AutomaticWheelRadius)
				col.radius = wheelRadius;
			col.mass = wheelWeight;

			// Starting friction only; FixedUpdate rewrites both curves on every step.
			WheelFrictionCurve friction = col.forwardFriction;
			friction.asymptoteValue = 10000f;
			friction.extremumSlip = 2;
			friction.asymptoteSlip = 20;
			friction.stiffness = stiffness;
			col.forwardFriction = friction;
			
			
			friction = col.sidewaysFriction;
			friction.asymptoteValue = 10000f;
			friction.asymptoteSlip = 2;
			friction.stiffness = stiffness;
			col.sidewaysFriction = friction;
		}
		

		audioSource = (AudioSource)GetComponent(typeof(AudioSource));
	}
	
	/// <summary>
	/// Base torque. The accelerate and brake buttons overwrite it per level, and it keeps the last
	/// value written.
	/// </summary>
	float torque = 65f;

	/// <summary>
	/// Creates a child "WheelCollider" object at the wheel's world position with the car's
	/// orientation. The physics wheel is simulated there, and the visual wheel is moved each step
	/// to follow it. Throws if a wheel transform is unassigned. The curY argument is replaced with
	/// the wheel's own local height.
	/// </summary>
	WheelData SetWheelParams(Transform wheel, float maxSteer, bool motor, float curY)
	{
		if (wheel == null)
		{
			throw new Exception("wheel not connected to script!");
		}
		WheelData data = new WheelData();

		GameObject go = new GameObject("WheelCollider");
		go.transform.parent = transform;

		go.transform.position = wheel.position;
		go.transform.eulerAngles = transform.eulerAngles;
		curY = wheel.transform.localPosition.y;
		// A temporary WheelCollider on the visual wheel supplies a radius, which is copied and
		// then removed. Destroy is deferred until the end of the frame, so the GetComponent call
		// after it still finds the component.
		wheel.transform.gameObject.AddComponent<WheelCollider>();

		WheelCollider col = (WheelCollider)go.AddComponent(typeof(WheelCollider));
		col.transform.localScale = wheel.transform.localScale;
		col.radius = wheel.transform.GetComponent<WheelCollider>().radius;

		Destroy(wheel.transform.GetComponent<WheelCollider>());

		col.motorTorque = 0;


		data.transform = wheel;
		data.curY = curY;

		data.go = go;
		data.col = col;
		// When the wheel is airborne, the visual drops to startPos.y minus suspensionDistance.
		data.startPos = go.transform.localPosition;
		data.maxSteer = maxSteer;
		data.motor = motor;

		return data;
	}

	float refVariable = 1f;					

	/// <summary>
	/// In the same km/h units as speed. The accelerate button forces accel to 1 only below this
	/// value.
	/// </summary>
	float maxSpeed = 230f;					
	float maxBackSpeed = 60f;

/// <summary>
/// Indexed by wheel slot; only slots 2 and 3 (rear) are ever filled.
/// </summary>
GameObject[] Particle = new GameObject[4];	


	public float suspensionDistance = 0.2f;	
	public float springs = 1000;			
	public float dampers = 2;				

	public bool AutomaticWheelRadius = true;

	public float wheelRadius = 0.25f;		

	public float brakeTorque = 300;			

	public float wheelWeight = 3;

	public Vector3 shiftCentre = new Vector3(0, -0.25f, 0);	
	
	public float maxSteerAngle = 40;		


	public float shiftDownRPM = 1500;

	public float shiftUpRPM = 2500;

	public float idleRPM = 500;

	public float stiffness = .5f;
	/// <summary>
	/// Index 0 is reverse, and its negative ratio makes newTorque negative. Index 1 is first gear,
	/// which is where currentGear starts.
	/// </summary>
	public float[] gears = {  -10, 9, 6, 4.5f, 3f, 2.5f };

	public bool automatic = true;

	/// <summary>
	/// Torque multiplier indexed by motorRPM / 250. For example, 1900 RPM gives index 7 and 1.00,
	/// and the 5200 cap gives index 20 and 0.10.
	/// </summary>
	private float[] efficiencyTable = {      0.60f, 0.65f, 0.70f, 0.75f, 0.80f, 0.85f, 0.90f, 1.00f, 1.00f, 0.95f, 0.80f, 0.70f, 0.60f, 0.50f, 0.45f, 0.40f, 0.36f, 0.33f, 0.30f, 0.20f, 0.10f, 0.05F,         };

	private float efficiencyTableStep = 250f;


	/// <summary>
	/// F and B pairs are sideways grip for the front and back wheels; BF and FF pairs are forward
	/// grip for the back and front wheels.
	/// </summary>
	float asymptoteF;

	float extremumF;
	
	float asymptoteB;
	
	float extremumB;

	float asymptoteBF;

	float extremumBF;

	float asymptoteFF;

	float extremumFF;
	
	public Transform wheelFR;
	
	public Transform wheelFL;
	
	public Transform wheelBR;
	
	public Transform wheelBL;


	/// <summary>
	/// Cleared at the start of every FixedUpdate.
	/// </summary>
	bool hBrake;

	public static float accel;
	
	public static bool brake;

	public JWheelDrive wheelDrive;

	[HideInInspector]
	public float motorRPM = 0;

	[HideInInspector]
	public int currentGear = 1;

	public static float speed;

	public Transform carSteer;
	
	public GameObject checkForActive1;
	
	public Light[] brakeLights;

	/// <summary>
	/// Smoothed throttle target. Motor torque is cut whenever a wheel spins faster than this, and
	/// braking sets it to 0.
	/// </summary>
	float wantedRPM = 0;

	/// <summary>
	/// Holds a wheel's spin angle while not braking. Braked wheels are reset to it so their visuals
	/// stop turning.
	/// </summary>
	float curRotation = 0;

	public AudioClip brakeSound;

	/// <summary>
	/// Drifts toward targets that depend on braking and speed; values above 3 count as skidding for
	/// the smoke test.
	/// </summary>
	float brackF = 0f;

	public GameObject brakeParticle;

	public AudioSource switchGear;

	WheelData[] wheels;

	/// <summary>
	/// Time since level load before which ShiftUp and ShiftDown ignore requests.
	/// </summary>
	float shiftDelay;

	AudioSource audioSource;

	void Update()
	{
		if (BotControl.lvl == 1)
		{
			posPoint = point.transform.position;
			posPointL = pointL.transform.position;
			posPointR = pointR.transform.position;
			distanceL = new Vector2(posPoint.x - posPointL.x, posPoint.z - posPointL.z).magnitude;
			distanceR = new Vector2(posPoint.x - posPointR.x, posPoint.z - posPointR.z).magnitude;
			fireConsent = distanceL < 0.9f && distanceR < 0.9f;

			if (BotMission1.distance < 100f)
				empty.transform.LookAt(enemyCar.transform);
			else
				empty.transform.localEulerAngles = Vector3.zero;

			// Turns the policeman toward the nearer marker, and exactly one of the two
			// complementary branches runs. For example, with distanceL 1 and distanceR 1.6 the gap
			// is 0.6 > 0.25, so yaw grows by 0.8 + 0.5 = 1.3 degrees this frame. Turning stops
			// once the gap is within 0.25 and distanceL is at most 2.
			if (distanceL < distanceR)
			{
				Vector3 angles = policeMan.transform.localEulerAngles;
				delay = 0.8f + distanceL / 2f;
				if (Mathf.Abs(distanceL - distanceR) > 0.25f || distanceL > 2f)
					angles.y += delay;
				// Pitch is atan(1.5 / distance) in degrees, about 0.86 degrees at distance 100.
				angles.x = Mathf.Atan(1.5f / BotMission1.distance) * Mathf.Rad2Deg;
				angles.z = 0f;
				policeMan.transform.localEulerAngles = angles;
			}
			if (distanceL >= distanceR)
			{
				Vector3 angles = policeMan.transform.localEulerAngles;
				delay = 0.8f + distanceR / 2f;
				if (Mathf.Abs(distanceL - distanceR) > 0.25f || distanceL > 2f)
					angles.y -= delay;
				angles.x = Mathf.Atan(1.5f / BotMission1.distance) * Mathf.Rad2Deg;
				angles.z = 0f;
				policeMan.transform.localEulerAngles = angles;
			}
		}

		if (BotControl.lvl == 4)
		{
			posB = B.transform.position;
			posF = F.transform.position;
			posL = L.transform.position;
			posR = R.transform.position;
		}

		// Converts m/s to km/h, so 10 m/s gives 36.
		speed = rigidbody.velocity.magnitude * 3.6f;

		// Manual shifts from the keyboard still pass through the shift delay.
		if (Input.GetKeyDown("page up"))
			ShiftUp();

		if (Input.GetKeyDown("page down"))
			ShiftDown();
	}

	void FixedUpdate()
	{
// Level 2 explosion: disabling checkForActive1 stops input from being read below, and fail zeroes
// accel and steer.
if (FireWeapon.explosion && BotControl.lvl == 2)
		{
			if (checkForActive1 != null)
				checkForActive1.SetActive(false);
			destroyed = transform.position;
			des = transform.rotation;
			fail = true;
		}
		

		rightDirect = Direct.right1;
		Vector3 carSpeed = rigidbody.velocity;
		speedVectorX = carSpeed.x;
		Vector3 carSpeed1 = rigidbody.velocity;
		speedVectorZ = carSpeed1.z;
		carPosition = transform.position;
		Vector3 eulerAngles = transform.eulerAngles;
		carRotation = eulerAngles.y;
		if (swCam == 2)
		{
			source.volume = 1f;
		}
		if (swCam == 0)
		{
			source.volume = 1f;
		}
		if (swCam == 1)
		{
			source.volume = 1f;
		}
		viewPressed = false;
		if (backView.IsPressed())
		{
			viewPressed = true;
		}
		hBrake = false;
		
		// Sideways grip falls with speed. At 100 km/h, a is 2500, so asymptoteF is 2800 and
		// extremumF is 5600. From about 267 km/h, a clamps to 0, leaving 300 and 600.
		float a = 4000f - 15 * speed;
		if (a < 0)
		{
			a = 0;
		}
		float b = 4000f - 14 * speed;
		if (b < 0)
		{
			b = 0;
		}
		float c = 300;
		float d = 320;

		asymptoteF = a + c;
		extremumF = (a + c) * 2;
		asymptoteB = b + d;
		extremumB = (b + d) * 2;
		
		asymptoteBF = 10000f;
		extremumBF = 20000f;
		
		asymptoteFF = 10000f;
		extremumFF = 20000f;
		
		// Near-straight steering uses high fixed grip on both axles instead of the speed-based
		// values.
		if (Mathf.Abs(steer) < 0.05f)
		{
			asymptoteF = 10000f;
			extremumF = 20000f;
			
			asymptoteB = 10000f;
			extremumB = 20000f;
			
			asymptoteBF = 10000f;
			extremumBF = 20000f;
		}
		
		float timeStep = Time.fixedDeltaTime;
		rigidbody.centerOfMass = shiftCentre;
		
		// Input is read only while checkForActive1 is absent or active; otherwise accel and steer
		// keep their previous values.
		if(checkForActive1 == null || checkForActive1.active == true)
		{
		// The keyboard axis is the baseline. The brake button is checked after the accelerate
		// button, so holding both gives -1 and brake torques.
		accel = Input.GetAxis("Vertical");
		
		accelPressed = false;
		
		if (accelBut.IsPressed())
		{
			accelPressed = true;
			if (speed < maxSpeed)
			{
				accel = 1;
			}
			if (BotControl.lvl == 1)
			{
				torque = 50f;
			}
			if (BotControl.lvl == 2)
			{
				torque = 60f;
			}
			if (BotControl.lvl == 3)
			{
				torque = 40f;
			}
			if (BotControl.lvl == 4)
			{
				torque = 35f;
			}
			if (BotControl.lvl == 5)
			{
				torque = 45f;
			}
			if (BotControl.lvl == 6)
			{
				torque = 60f;
			}
			if (PoliceBotAI2.chaseBrake)
			{
				torque = 20f;
			}
		}
		
		stopLight = false;
		
		back = false;
		
		if (brakeBut.IsPressed())
		{
			accel = -1;
			if (BotControl.lvl == 1)
			{
				torque = 25f;
			}
			if (BotControl.lvl == 2)
			{
				torque = 30f;
			}
			if (BotControl.lvl == 3)
			{
				torque = 20f;
			}
			if (BotControl.lvl == 4)
			{
				torque = 15f;
			}
			if (BotControl.lvl == 5)
			{
				torque = 25f;
			}
			if (BotControl.lvl == 6)
			{
				torque = 30f;
			}
			stopLight = true;
			back = true;
		}
		
		if (sw == 0)
		{
			Vector3 acceleration = Input.acceleration;
			// Tilt steering doubles the sideways acceleration: 0.3 gives 0.6, and 0.7 clamps to 1.
			steer = Mathf.Clamp(acceleration.x * 2f, -1f, 1f);
		}
		
		if (sw == 1)
		{
			// Divides the wheel angle by -400, so 200 gives -0.5; the sign is reversed.
			steer = -Wheel.wheelAngle / 400;
		}
		}

		if (fail)
		{
			accel = 0;
			steer = 0;
		}

		if (carSteer)
			carSteer.localEulerAngles = new Vector3(0, 0, -steer * 100f);

		foreach (Light light in brakeLights)
		{
			// Each step moves the lights 10% toward 8 while braking, on reverse input, or below 1
			// km/h, and 10% toward 0 otherwise.
			if (brake || (accel < 0 || speed < 1))
				light.intensity = Mathf.Lerp(light.intensity, 8f, 0.1f);
			else
				light.intensity = Mathf.Lerp(light.intensity, 0f, 0.1f);
		}

		// Below 5 km/h, reverse input in first gear selects reverse (gear 0), and forward input in
		// reverse selects first. Otherwise it upshifts above shiftUpRPM under throttle without
		// brake, and downshifts below shiftDownRPM above first.
		if (automatic && currentGear == 1 && accel < 0)
		{
			if (speed < 5)
				ShiftDown();
		}
		else if (automatic && currentGear == 0 && accel > 0)
		{
			if (speed < 5)
				ShiftUp();
		}

		else if (automatic && motorRPM > shiftUpRPM && accel > 0 && !brake)
			ShiftUp();
		else if (automatic && motorRPM < shiftDownRPM && currentGear > 1)
			ShiftDown();

		// Moves the center of mass along z with throttle to pitch the body. In gear 2 at accel 1
		// this gives -0.25.
		if (currentGear == 0)
		{
			shiftCentre.z = -accel / 3;
			// gears[0] * -10 is 100 km/h. Below that in reverse, brake input (-1) becomes +1, so
			// the braking branch below is skipped and the reverse ratio drives the car.
			if (speed < gears[0] * -10)
			{
				accel = -accel;
			}
		}
		else
		{
			shiftCentre.z = -(accel / (currentGear)) / 2;
		}
		// Moves 10% per step toward 5500 * accel. From 0 at full throttle it reads 550, then 1045,
		// and so on.
		wantedRPM = (5500f) * accel * 0.1f + wantedRPM * 0.9f;
		
		float rpm = 0;

		int motorizedWheels = 0;

		bool floorContact = false;
		int currentWheel = 0;
		foreach (WheelData wheel in wheels)
		{
			
			WheelCollider col = wheel.col;

			if (wheel.motor)
			{
				// In reverse or first with brake set, the RPM comes from throttle times idleRPM,
				// and the center of mass oscillates via PingPong.
				if (brake && currentGear < 2)
				{
					rpm += accel * idleRPM;
					if (rpm > 1)
					{
						shiftCentre.z = Mathf.PingPong(Time.time * (accel * 10), 1f) - 0.5f;
					}
					else
					{
						shiftCentre.z = 0;
					}
				}
				else
				{
					rpm += col.rpm;
				}
				motorizedWheels++;
			}

			if (brake || accel < 0)
			{
				// Reverse input brakes every wheel; the brake flag alone brakes only the rear
				// pair.
				if (accel < 0 || (brake && (wheel == wheels[2] || wheel == wheels[3])))
				{
					if (brake && accel > 0)
					{
						brackF = Mathf.Lerp(brackF, 10, accel * Time.deltaTime);
					}
					else
					{
						brackF = Mathf.Lerp(brackF, 5, 0.2f * Time.deltaTime);
					}
					wantedRPM = 0;
					col.brakeTorque = brakeTorque;
					wheel.rotation = curRotation;
				}
			}
			else
			{
				// Coasting applies 200 brake torque as engine drag; under throttle it is 1.
				if (accel == 0)
				{
					col.brakeTorque = 200;
				}
				else
				{
					col.brakeTorque = 1;
				}
				if (speed > 1)
				{
					if (speed > 20)
					{
						brackF = Mathf.Lerp(brackF, 1f, 0.01f);
					}
					else
					{
						brackF = Mathf.Lerp(brackF, 3, 0.01f);
					}
				}
				else
				{
					brackF = Mathf.Lerp(brackF, 0, 0.01f);
				}
				// Taken from each wheel in turn, so it ends up holding the last wheel's angle.
				curRotation = wheel.rotation;
			}

			if (hBrake)
			{
				if ((wheel == wheels[0] || wheel == wheels[1]))
				{
					col.brakeTorque = 350.0f;
				}
			}

			// The forward values for both axles are set to 10000/20000 each step, so forward grip
			// stays constant.
			WheelFrictionCurve friction = col.forwardFriction;
			friction.extremumSlip = 2;
			friction.asymptoteSlip = 20;
			if (wheel == wheels[2] || wheel == wheels[3])
			{
				friction.asymptoteValue = asymptoteBF;
				friction.extremumValue = extremumBF;
			}
			if (wheel == wheels[0] || wheel == wheels[1])
			{
				friction.asymptoteValue = asymptoteFF;
				friction.extremumValue = extremumFF;
			}
			friction.stiffness = stiffness;
			col.forwardFriction = friction;
			
				friction = col.sidewaysFriction;

			if (!hBrake)
			{
				if (wheel == wheels[2] || wheel == wheels[3])
				{
					friction.asymptoteValue = asymptoteB;
					friction.extremumValue = extremumB;
				}

				if (wheel == wheels[0] || wheel == wheels[1])
				{
					friction.asymptoteValue = asymptoteF;
					friction.extremumValue = extremumF;
				}
			}
			if (hBrake)
			{
				if ((wheel == wheels[2] || wheel == wheels[3]))
				{
					friction.asymptoteValue = asymptoteB;
					friction.extremumValue = extremumB;
				}
			}
			if (hBrake)
			{
				if ((wheel == wheels[0] || wheel == wheels[1]))
				{
					friction.asymptoteValue = asymptoteF;
					friction.extremumValue = extremumF;
				}
			}

			friction.stiffness = stiffness;
			col.sidewaysFriction = friction;

			// Advances the visual spin by rpm * 360 / 60 degrees per second. For example, 600 rpm
			// over 0.02 s adds 72 degrees, wrapped into 0 to 360.
			wheel.rotation = Mathf.Repeat(wheel.rotation + timeStep * col.rpm * 360.0f / 60, 360.0f);
			wheel.transform.localRotation = Quaternion.Euler(wheel.rotation, col.steerAngle, 0);

			Vector3 pos = wheel.transform.localPosition;

			WheelHit hit;
			if (col.GetGroundHit(out hit))
			{
				// Each rear wheel lazily gets its own particle object, parented to the car, with
				// an AudioSource carrying brakeSound.
				if (brakeParticle && currentWheel > 1)
				{
					if (Particle[currentWheel] == null)
					{
						Particle[currentWheel] = Instantiate(brakeParticle, wheel.transform.position, Quaternion.identity) as GameObject;
						Particle[currentWheel].name = "WheelParticle";
						Particle[currentWheel].transform.parent = transform;
						Particle[currentWheel].AddComponent<AudioSource>().clip = brakeSound;
					}

					ParticleEmitter em = Particle[currentWheel].GetComponent<ParticleEmitter>();
					
						// Since && binds tighter than ||, smoke runs either when braking, skidding
						// or on reverse input above 10 km/h, or at full throttle below 60 km/h
						// without the brake button. Volume is speed / 25, so 12.5 km/h gives 0.5.
						if ((brake || brackF > 3 || accel < 0) && speed > 10 || speed < 60 && accel == 1 && back == false)
					{
						if (accel < 0 || ((brake || brackF > 3) && (wheel == wheels[2] || wheel == wheels[3])) || speed < 60 && accel == 1 && back == false)
						{
							if (!Particle[currentWheel].audio.isPlaying)
							{
								Particle[currentWheel].audio.Play();
							}
							em.emit = true;
							Particle[currentWheel].audio.volume = Mathf.Clamp(speed / 25, 0f, 1f);
						}
					}
					else
					{
						em.emit = false;
						Particle[currentWheel].audio.volume = Mathf.Lerp(Particle[currentWheel].audio.volume, 0, 0.1f);
					}
				}

				// Places the wheel centre one radius above the contact point. Dividing by
				// lossyScale.x converts world distance to local units. The clamp stops the wheel
				// rising above its start height.
				pos.y -= Vector3.Dot(wheel.transform.position - hit.point, Vector3.up / transform.lossyScale.x) - col.radius;
				pos.y = Mathf.Clamp(pos.y, -10f, wheel.curY);
				floorContact = floorContact || wheel.motor;
			}
			else
			{
				if (Particle[currentWheel] != null && currentWheel > 1)
				{
					ParticleEmitter em = Particle[currentWheel].GetComponent<ParticleEmitter>();
					em.emit = false;
				}
				// An airborne wheel hangs at full suspension extension.
				pos.y = (wheel.startPos.y - suspensionDistance);
			}

			currentWheel++;
			wheel.transform.localPosition = pos;
		}
		
		if (motorizedWheels > 1)
		{
			rpm = rpm / motorizedWheels;
		}
		
		// Moves 5% toward the absolute average wheel rpm times the gear ratio. For example, 300
		// rpm in first (ratio 9) targets 2700. Readings above 5500 are dropped to 5200.
		motorRPM = 0.95f * motorRPM + 0.05f * Mathf.Abs(rpm * gears[currentGear]);
		if (motorRPM > 5500.0f)
			motorRPM = 5200.0f;

		int index = (int)(motorRPM / efficiencyTableStep);
		if (index >= efficiencyTable.Length)
			index = efficiencyTable.Length - 1;
		if (index < 0)
			index = 0;

		// For example, torque 60 in first (ratio 9) at efficiency 1.00 gives 540. Reverse gives a
		// negative value.
		float newTorque = torque * gears[currentGear] * efficiencyTable[index];

		foreach (WheelData wheel in wheels)
		{
			WheelCollider col = wheel.col;

			if (wheel.motor)
			{
				// Torque is cut while the wheel outruns wantedRPM. Otherwise it eases 10% toward
				// newTorque, unless brake is set.
				if (Mathf.Abs(col.rpm) > Mathf.Abs(wantedRPM))
				{
					col.motorTorque = 0;
				}
				else
				{
					float curTorque = col.motorTorque;
					if (!brake)
						col.motorTorque = curTorque * 0.90f + newTorque * 0.1f;
				}
			}

			if (brake)
			{
				col.steerAngle = Mathf.Lerp(col.steerAngle, steer * wheel.maxSteer, 0.02f);
			}
			else
			{
				// The steering limit shrinks with speed. At 120 km/h and scale 1 the divisor is 3,
				// allowing about 13.3 of 40 degrees. Below 40 km/h full lock applies.
				float clampedSpeed = Mathf.Clamp(speed / transform.lossyScale.x / (maxSteerAngle), 1f, maxSteerAngle);
				col.steerAngle = steer * (wheel.maxSteer / clampedSpeed);
			}
		
		}
if (audioSource != null)
		{
			// Rises by 0.5 between idleRPM and shiftUpRPM: 1500 RPM gives 1.25 and 2500 gives 1.5.
			// Pitch never drops below 1.
			float pitch =
				Mathf.Clamp(1 + (((motorRPM - idleRPM) / (shiftUpRPM - idleRPM)) * 0.5f), 1.0f, 10.0f);
		
			audioSource.pitch = pitch;
			audioSource.volume = Mathf.MoveTowards(audioSource.volume, 1.0f, 0.02f);
		}
	}

	/// <summary>
	/// Ignored during the shift delay. Moves up to at most the last gear index and then locks
	/// shifting for 1 second.
	/// </summary>
	public void ShiftUp()
	{
		float shiftTime = Time.timeSinceLevelLoad;
		if (shiftTime < shiftDelay)
			return;
		if (currentGear < gears.Length - 1)
		{
			currentGear++;
			shiftDelay = shiftTime + 1f;
		}
	}

	/// <summary>
	/// Ignored during the shift delay. Stops at gear 0 (reverse), plays the gear clip and locks
	/// shifting for 0.1 seconds.
	/// </summary>
	public void ShiftDown()
	{
		float shiftTime = Time.timeSinceLevelLoad;
		if (shiftTime < shiftDelay)
			return;
		if (currentGear > 0)
		{
			if (!switchGear.isPlaying)
			{
				switchGear.audio.Play();
			}
			currentGear--;
			shiftDelay = shiftTime + 0.1f;
		}
	}

	/// <summary>
	/// In the editor, when not playing, draws a box and the center-of-mass sphere in the car's
	/// local space.
	/// </summary>
	void OnDrawGizmos()
	{
		if (!showNormalGizmos) return; if (Application.isPlaying) return;

		Matrix4x4 mr = Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale);
		Gizmos.matrix = mr;
		Gizmos.color = new Color(1, 0, 0, 0.5f);
		Gizmos.DrawCube(Vector3.zero, new Vector3(2, 1.5f, 5));

		Gizmos.DrawSphere(shiftCentre / transform.lossyScale.x, 0.2f);
	}
	
	/// <summary>
	/// Matches by collider name only; OnTriggerExit clears the same flags.
	/// </summary>
	void OnTriggerEnter(Collider collider)
	{
		if (collider.transform.name == "BTouchL")
		{
			touchBL = true;
		}
		if (collider.transform.name == "BTouchR")
		{
			touchBR = true;
		}
		if (collider.transform.name == "TouchL")
		{
			touchFL = true;
		}
		if (collider.transform.name == "TouchR")
		{
			touchFR = true;
		}
	}
	
	/// <summary>
	/// Clears the tagged side flags that OnTriggerStay sets on every physics step while a collider
	/// overlaps, plus the touch flags.
	/// </summary>
	void OnTriggerExit(Collider coll)
	{
		if (coll.gameObject.name == "TouchL" && coll.transform.tag == "1")
		{
			backL = false;
		}
		if (coll.gameObject.name == "TouchR" && coll.transform.tag == "1")
		{
			backR = false;
		}
		if (coll.gameObject.name == "CubeL" && coll.transform.tag == "1")
		{
			left = false;
		}
		if (coll.gameObject.name == "CubeR" && coll.transform.tag == "1")
		{
			right = false;
		}
		if (coll.gameObject.name == "TouchL" && coll.transform.tag == "2")
		{
			backL2 = false;
		}
		if (coll.gameObject.name == "TouchR" && coll.transform.tag == "2")
		{
			backR2 = false;
		}
		if (coll.gameObject.name == "CubeL" && coll.transform.tag == "2")
		{
			left2 = false;
		}
		if (coll.gameObject.name == "CubeR" && coll.transform.tag == "2")
		{
			right2 = false;
		}
		if (coll.gameObject.name == "TouchL" && coll.transform.tag == "3")
		{
			backL3 = false;
		}
		if (coll.gameObject.name == "TouchR" && coll.transform.tag == "3")
		{
			backR3 = false;
		}
		if (coll.gameObject.name == "CubeL" && coll.transform.tag == "3")
		{
			left3 = false;
		}
		if (coll.gameObject.name == "CubeR" && coll.transform.tag == "3")
		{
			right3 = false;
		}
		if (coll.transform.name == "BTouchL")
		{
			touchBL = false;
		}
		if (coll.transform.name == "BTouchR")
		{
			touchBR = false;
		}
		if (coll.transform.name == "TouchL")
		{
			touchFL = false;
		}
		if (coll.transform.name == "TouchR")
		{
			touchFR = false;
		}
	}
	
	void OnTriggerStay(Collider coll)
	{
		if (coll.gameObject.name == "TouchL" && coll.transform.tag == "1")
		{
			backL = true;
		}
		if (coll.gameObject.name == "TouchR" && coll.transform.tag == "1")
		{
			backR = true;
		}
		if (coll.gameObject.name == "CubeL" && coll.transform.tag == "1")
		{
			left = true;
		}
		if (coll.gameObject.name == "CubeR" && coll.transform.tag == "1")
		{
			right = true;
		}
		if (coll.gameObject.name == "TouchL" && coll.transform.tag == "2")
		{
			backL2 = true;
		}
		if (coll.gameObject.name == "TouchR" && coll.transform.tag == "2")
		{
			backR2 = true;
		}
		if (coll.gameObject.name == "CubeL" && coll.transform.tag == "2")
		{
			left2 = true;
		}
		if (coll.gameObject.name == "CubeR" && coll.transform.tag == "2")
		{
			right2 = true;
		}
		if (coll.gameObject.name == "TouchL" && coll.transform.tag == "3")
		{
			backL3 = true;
		}
		if (coll.gameObject.name == "TouchR" && coll.transform.tag == "3")
		{
			backR3 = true;
		}
		if (coll.gameObject.name == "CubeL" && coll.transform.tag == "3")
		{
			left3 = true;
		}
		if (coll.gameObject.name == "CubeR" && coll.transform.tag == "3")
		{
			right3 = true;
		}
	}

	/// <summary>
	/// Levels 5 and 6 deduct 0.15 times the bot's relative speed from HealthM3. At relative speed
	/// 40 that is 6 HP, and crash is set because 40 exceeds 20. Clamping to 0 lets an overshoot
	/// reach the zero test: level 5 then sets Win.win, and level 6 sets fail.
	/// </summary>
	void OnCollisionEnter(Collision collision)
	{
		if (BotControl.lvl == 5 && collision.transform.name == "BotCar")
		{
			HealthM3.currentHP -= 0.15f * BotMission3.relativeSpeed;
			if (HealthM3.currentHP < 0f)
			{
				HealthM3.currentHP = 0f;
			}
			if (HealthM3.currentHP == 0f)
			{
				Win.win = true;
			}
			if (BotMission3.relativeSpeed > 20f)
			{
				crash = true;
			}
		}
		if (BotControl.lvl == 6 && collision.transform.name == "BotCar")
		{
			HealthM3.currentHP -= 0.15f * PoliceBotM3.relativeSpeed;
			if (HealthM3.currentHP < 0f)
			{
				HealthM3.currentHP = 0f;
			}
			if (HealthM3.currentHP == 0f)
			{
				fail = true;
			}
			if (PoliceBotM3.relativeSpeed > 20f)
			{
				crash = true;
			}
		}
		
	}
}
