/*
 * Drives a bot car's physics from the static outputs of the AI script chosen by lvl, with an
 * automatic gearbox, an engine RPM model and WheelCollider wheels. Start builds one WheelCollider
 * child per visual wheel in the order FR, FL, BR, BL, which later code relies on by index, and
 * tunes suspension and friction. FixedUpdate copies the AI inputs, then shifts gears and sets
 * braking, friction, visual spin, suspension offset and skid particles per wheel. It then derives
 * motor RPM and applies torque and steering. Update only refreshes the static speed in km/h and
 * reads the manual shift keys.
 */
using System;
using UnityEngine;

public class BotControl : MonoBehaviour
{
	public static int lvl;

	public void ShiftUp ()
	{
		// ShiftUp and ShiftDown share one time lock. An upshift blocks any further shift for 1
		// second, and a downshift for 0.1 second.
		float time = Time.timeSinceLevelLoad;
		if (time < shiftDelay)
						return;
		if (currentGear < gears.Length - 1) {
			if (!switchGear.isPlaying)
				switchGear.audio.Play ();
			currentGear++;
			shiftDelay = time + 1.0f;
				}
	}

	public void ShiftDown ()
	{
		float time = Time.timeSinceLevelLoad;
		if (time < shiftDelay)
						return;
		if (currentGear > 0) {
			if (!switchGear.isPlaying)
				switchGear.audio.Play ();
			currentGear--;
			shiftDelay = time + 0.1f;
				}
	}

	public static bool stopLight;
	public static float steer;

	private AudioSource source;
	private bool back;
	public static bool fail;
	private float direct;
	private float y;

	//отрисовка сцены

	public bool showNormalGizmos;
	public GameObject checkForActive1;
	private class WheelData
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
	public static Vector3 destroyed;
	public static Quaternion des;
	void Start()
	{
		fail = false;
		source = (AudioSource)GetComponent (typeof(AudioSource));
		if (checkForActive1 != null)
			checkForActive1.SetActive (true);

		//center of mass

		if(lvl == 1){ shiftCentre.y = -0.8f;}
		if(lvl == 2){ shiftCentre.y = -1.3f;}
		if(lvl == 3){ shiftCentre.y = -0.1f;}
		if(lvl == 4){ shiftCentre.y = -1.5f;}
		if(lvl == 5){ shiftCentre.y = -0.6f;}
		if(lvl == 6){ shiftCentre.y = -1.6f;}

		wheels = new WheelData[4];
		bool isFrontWheelDrive = wheelDrive == JWheelDrive.Front || wheelDrive == JWheelDrive.All;
		bool isBackWheelDrive = wheelDrive == JWheelDrive.Back || wheelDrive == JWheelDrive.All;

		// Front wheels get the full steer angle and rear wheels none. Whether each pair is driven
		// follows wheelDrive, where All drives both pairs.
		wheels[0] = SetWheelParams(wheelFR, maxSteerAngle, isFrontWheelDrive, wheelFR.localPosition.y);
		wheels[1] = SetWheelParams(wheelFL, maxSteerAngle, isFrontWheelDrive, wheelFL.localPosition.y);
		wheels[2] = SetWheelParams(wheelBR, 0, isBackWheelDrive, wheelBR.localPosition.y);
		wheels[3] = SetWheelParams(wheelBL, 0, isBackWheelDrive, wheelBL.localPosition.y);
		foreach(WheelData data in wheels)
		{
			WheelCollider wc = data.col;
			wc.suspensionDistance = suspensionDistance;
			JointSpring spring = wc.suspensionSpring;
			spring.spring = springs;
			spring.damper = dampers;
			wc.suspensionSpring = spring;
			if(!AutomaticWheelRadius)
				wc.radius = wheelRadius;
			wc.mass = wheelWeight;
			
			// Slip values are set here once, and FixedUpdate overwrites the friction curves every
			// physics step.
			WheelFrictionCurve wfc = wc.forwardFriction;
			wfc.asymptoteValue = 10000; wfc.extremumSlip = 2;
			wfc.asymptoteSlip = 20; wfc.stiffness = stiffness;
			wc.forwardFriction = wfc;
			
			wfc = wc.sidewaysFriction;
			wfc.asymptoteValue = 10000; wfc.asymptoteSlip = 2;
			wfc.stiffness = stiffness;
			wc.sidewaysFriction = wfc;
		}
		audioSource = (AudioSource)GetComponent(typeof(AudioSource));
		if(audioSource == null)
		{
		}
	}
	
	private WheelData SetWheelParams(Transform wheel, float maxSteer, bool motor, float curY)
	{
		if (wheel == null)
		{
			// A missing wheel transform stops Start with an exception before any collider is
			// created.
			throw new Exception("wheel not connected to script!");
		}
		WheelData data = new WheelData();
		// The collider lives on a new child object placed at the wheel but aligned with the car
		// body, so the visual wheel can be rotated freely.
		GameObject go = new GameObject("WheelCollider");
		go.transform.parent = this.transform;
		go.transform.position = wheel.position;
		go.transform.eulerAngles = this.transform.eulerAngles; // reset orientation
		curY = wheel.transform.localPosition.y;
		// A temporary WheelCollider on the visual wheel only supplies an automatic radius for the
		// real collider, and is then destroyed. The passed curY is overwritten by the wheel's
		// local height, its rest position for suspension clamping.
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
		data.startPos = go.transform.localPosition;
		data.maxSteer = maxSteer;
		data.motor = motor;
		return data;
	}
	public float suspensionDistance = 0.2f;
	public float springs = 1000;
	public float dampers = 2;
	public bool AutomaticWheelRadius = true;
	public float wheelRadius = 0.25f;
	public float brakeTorque = 300;  // brake force
	public float wheelWeight = 3;    // kg
	public Vector3 shiftCentre = new Vector3(0, -0.25f, 0);
	public Transform wheelFR;
	public Transform wheelFL;
	public Transform wheelBR;
	public Transform wheelBL;
	public Transform carSteer;
	

	


	private float asymptoteF, extremumF, asymptoteB, extremumB, asymptoteBF, extremumBF;
	public Light[] brakeLights;
	public AudioClip brakeSound;
	public GameObject brakeParticle;
	private GameObject[] Particle= new GameObject[4];
	
	public float maxSteerAngle = 40;
	public float shiftDownRPM = 1500;
	public float shiftUpRPM = 2500; 
	public float idleRPM = 500;
	public float stiffness = 0.5f;
	private bool hBrake;
	public static float accel;
	public static bool brake;
	private float torque;

	public float[] gears = new float[]{-10, 9f, 6f, 4.5f, 3f, 2.5f}; // gear coefficients

	private float[] efficiencyTable = new float[]{0.6f, 0.65f, 0.7f, 0.75f, 0.8f, 0.85f, 0.9f, 1f, 1f, 0.95f, 0.8f, 0.7f, 0.6f, 0.5f, 0.45f, 0.4f, 0.36f, 0.33f, 0.3f, 0.2f, 0.1f, 0.05f};
	private float efficiencyTableStep = 250; // rpm step

	public JWheelDrive wheelDrive;

	public bool automatic = true;
	public AudioSource switchGear;
	public static int sw = 1;
	
	[HideInInspector]
	public int currentGear = 1;
	private float shiftDelay;

	
	private AudioSource audioSource;
	[HideInInspector] 
	public float motorRPM;
	public static float speed;
	private float wantedRPM;
	private float curRotation;
	private float brackF;

	private WheelData[] wheels;


	void Update()
	{
		
		// Rigidbody speed is in metres per second, and 3.6 converts it to km/h. The AI scripts
		// read this static.
		speed = GetComponent<Rigidbody> ().velocity.magnitude * 3.6f;

		if (Input.GetKeyDown ("page up")) {
			ShiftUp();}
		if (Input.GetKeyDown ("page down")) {
			ShiftDown();}
		
		
	}

	void FixedUpdate()
	{
		// On level 1, an explosion deactivates checkForActive1, which also stops the AI input copy
		// below, and records the car's pose in statics.
		if (FireWeapon.explosion == true && lvl == 1) {
						if (checkForActive1 != null)
							checkForActive1.SetActive (false);
						destroyed = transform.position;
						des = transform.rotation;
				}
		
		hBrake = false;
		float maxDrive;
		// Available drive falls with speed and is floored at 0. At 100 km/h it is 3200 - 900 =
		// 2300, giving a side friction asymptote of 2700 and an extremum of 5400.
		maxDrive = 3200.0f - 9.0f * speed;
		if(maxDrive < 0){ maxDrive = 0;}
		float maxDriveBack;
		maxDriveBack = 3200.0f - 8.5f * speed;
		if(maxDriveBack < 0){ maxDriveBack = 0;}
		float maxForwardFriction = 400.0f;
		float maxBackFriction = 420.0f;
	
		asymptoteF = maxDrive + maxForwardFriction;
		extremumF = (maxDrive + maxForwardFriction) * 2.0f;
		asymptoteB = maxDriveBack + maxBackFriction;
		extremumB = (maxDriveBack + maxBackFriction) * 2.0f;
		asymptoteBF = 10000;
		extremumBF = 20000;
		// steer here still holds the previous step's value, because the AI input is copied below.
		// Near-straight driving gets very high side grip.
		if (Mathf.Abs(steer) < 0.05){
			asymptoteF = 10000;
			extremumF = 20000;
			asymptoteB = 10000;
			extremumB = 20000;
			asymptoteBF = 10000;
			extremumBF = 20000;
		}
			
		float dt = Time.fixedDeltaTime;
		GetComponent<Rigidbody> ().centerOfMass = shiftCentre;
		
		// Inputs are copied only while checkForActive1 is absent or active. The AI's steer sign is
		// scaled by its wheelAng, so steer falls between -1 and 1.
		if (checkForActive1 == null || (checkForActive1.active == true)) {
				if (lvl == 1) {
						accel = BotMission1.accel;
						torque = BotMission1.torque;
		                back = BotMission1.back;
						stopLight = BotMission1.stopLight;
						steer = BotMission1.steer * BotMission1.wheelAng;
					}
				if (lvl == 2) {
						accel = PoliceAI.accel;
						torque = PoliceAI.torque;
		                back = PoliceAI.back;
						stopLight = PoliceAI.stopLight;
						steer = PoliceAI.steer * PoliceAI.wheelAng;
					}
				if (lvl == 3) {
						accel = BotAI.accel;
						torque = BotAI.torque;
		                back = BotAI.back;
						stopLight = BotAI.stopLight;
						steer = BotAI.steer * BotAI.wheelAng;
					}
				if (lvl == 4) {
						accel = PoliceBotAI1.accel;
						torque = PoliceBotAI1.torque;
		                back = PoliceBotAI1.back;
						stopLight = PoliceBotAI1.stopLight;
						steer = PoliceBotAI1.steer * PoliceBotAI1.wheelAng;
					}
				if (lvl == 5) {
						accel = BotMission3.accel;
						torque = BotMission3.torque;
		                back = BotMission3.back;
						stopLight = BotMission3.stopLight;
						steer = BotMission3.steer * BotMission3.wheelAng;
					}
				if (lvl == 6) {
						accel = PoliceBotM3.accel;
						torque = PoliceBotM3.torque;
		                back = PoliceBotM3.back;
						stopLight = PoliceBotM3.stopLight;
						steer = PoliceBotM3.steer * PoliceBotM3.wheelAng;
					}
			}
		
		// steering coz' wheelSteering isn't accurate
		if ((bool)carSteer) carSteer.localEulerAngles = new Vector3(0, 0, -steer*100);
		
		foreach(Light brakeLight in brakeLights)
		{
			// Brake lights ease 10% per step toward 8 while braking, reversing or nearly stopped,
			// and toward 0 otherwise.
			if(brake || accel < 0 || speed < 1)
			{
				brakeLight.intensity = Mathf.Lerp(brakeLight.intensity, 8, 0.1f);
			}
			else
			{
				brakeLight.intensity = Mathf.Lerp(brakeLight.intensity, 0, 0.1f);
			}
		}
		
		// shift down if accel in reverse order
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
		{
			ShiftUp();
		}
		else if(automatic && motorRPM < shiftDownRPM && currentGear > 1)
		{
			ShiftDown();
		}
		if (currentGear == 0)
		{
			// The centre of mass moves back with throttle. In gear 2 with accel 1 it moves to z =
			// -0.25.
			shiftCentre.z = -accel/3;
			// With the default gears[0] of -10 this limit is 100 km/h, and below it accel is
			// negated.
			if(speed < gears[0] * -10)
				accel = -accel;
		}
		else
		{
			shiftCentre.z=-(accel / currentGear) / 2;
		}

		// wantedRPM moves 10% per step toward 5500 * accel. From 0 at full throttle it reaches 550
		// after one step.
		wantedRPM = (5500.0f) * accel * 0.1f + wantedRPM * 0.9f;

		float rpm = 0;
		int motorizedWheels = 0;
		bool floorContact = false;
		int particleCount = 0;

		foreach(WheelData data in wheels)	//для каждого колеса
		{
			WheelCollider wheel = data.col;
			
			if(data.motor)
			{
				// Braking in low gears feeds idle RPM and rocks the centre of mass with PingPong
				// instead of reading the wheel.
				if (brake && currentGear < 2)
				{
					rpm += accel * idleRPM;
					if(rpm > 1)
						shiftCentre.z=(Mathf.PingPong(Time.time*(accel*10), 1)-0.5f);
					else
						shiftCentre.z=0;
				}
				else
					rpm += wheel.rpm;
				motorizedWheels++;
			}
			if(brake || accel < 0)	//если тормоз или задняя передача
			{
				// Reverse input brakes all four wheels, while the brake input alone brakes only
				// the rear ones (indices 2 and 3). A braked wheel's visual rotation is frozen at
				// curRotation.
				if(accel < 0 || (brake && (data == wheels[2] || data == wheels[3])) )
				{
					if(brake && accel > 0)
						brackF = Mathf.Lerp (brackF, 10, accel*Time.deltaTime);
					else brackF = Mathf.Lerp (brackF, 5, 0.2f*Time.deltaTime);
					wantedRPM = 0;
					wheel.brakeTorque = brakeTorque;
					data.rotation = curRotation;
				}
			}
			else
			{
				// Coasting with zero accel applies a light 200 brake torque. brackF drifts toward
				// 1, 3 or 0 by speed and later feeds the skid particle test.
				wheel.brakeTorque = (accel == 0)?200:1;
				if (speed > 1) {
										if (speed > 20) {
												brackF = Mathf.Lerp (brackF, 1f, 0.01f); 
										} else {
												brackF = Mathf.Lerp (brackF, 3f, 0.01f); 
										}
								} else {
										brackF = Mathf.Lerp (brackF, 0f, 0.01f); 
								}
				curRotation = data.rotation;
			}
			if (hBrake)
			{
				if(data == wheels[0] || data == wheels[1])
					wheel.brakeTorque = 350;
			}
			WheelFrictionCurve wfc = wheel.forwardFriction;
			wfc.extremumSlip = 2;
			wfc.asymptoteSlip = 20;
			// Only the rear wheels get the fixed forward friction values.
			if(data == wheels[2] || data == wheels[3])
			{
				wfc.asymptoteValue = asymptoteBF;
				wfc.extremumValue = extremumBF;
			}
			wfc.stiffness = stiffness;
			wheel.forwardFriction = wfc;
			
			wfc = wheel.sidewaysFriction;
			if(!hBrake)
			{
				if(data == wheels[2] || data == wheels[3]) //back //while without bracking
				{
					wfc.asymptoteValue = asymptoteB;
					wfc.extremumValue = extremumB;
				}
				if(data == wheels[0] || data == wheels[1]) //forward
				{
					wfc.asymptoteValue = asymptoteF;
					wfc.extremumValue = extremumF;
				}
			}			
			if(hBrake)
			{
				if(data == wheels[2] || data == wheels[3]) //back //while braking
				{
					wfc.asymptoteValue = asymptoteB;
					wfc.extremumValue = extremumB;
				}
			}
			if(hBrake)
			{
				if(data == wheels[0] || data == wheels[1]) //forward
				{
					wfc.asymptoteValue = asymptoteF;
					wfc.extremumValue = extremumF;
				}
			}	
			wfc.stiffness = stiffness;
			wheel.sidewaysFriction = wfc;
			
			// set wheel to correct state
			data.rotation = Mathf.Repeat(data.rotation + dt * wheel.rpm * 360 / 60, 360);
			data.transform.localRotation = Quaternion.Euler(data.rotation, wheel.steerAngle, 0);
			
			Vector3 v = data.transform.localPosition;
			WheelHit hit;
			if(wheel.GetGroundHit(out hit))
			{
                // particleCount counts wheels in array order, so only the rear wheels (indices 2
                // and 3) get particles, each created lazily with its own brake sound source.
                if (brakeParticle && particleCount > 1)
                {
                    if (Particle[particleCount] == null)
                    {
                        Particle[particleCount] = Instantiate(brakeParticle, data.transform.position, Quaternion.identity) as GameObject;
                        Particle[particleCount].name = "WheelParticle";
                        Particle[particleCount].transform.parent = this.transform;
						Particle[particleCount].AddComponent<AudioSource> ().clip = brakeSound;
                    }
                        ParticleEmitter pe = Particle[particleCount].GetComponent<ParticleEmitter>();
                        if ((brake || brackF > 3 || accel < 0) && speed > 10 || speed < 60 && accel == 1 && back == false)
						{
							if (accel < 0 ||
							    ((brake || brackF > 3) && (data == wheels[2] || data == wheels[3]) ||
							    (speed < 60 && accel == 1 && back == false)))
							{
								if(!Particle[particleCount].audio.isPlaying)
								{
									Particle[particleCount].audio.Play();
								}
	                            pe.emit = true;
								// Skid volume scales with speed and reaches full volume at 25
								// km/h.
								Particle[particleCount].audio.volume = Mathf.Clamp(speed/25, 0, 1);
							}
                        }
                        else
                        {
                            pe.emit = false;
							Particle[particleCount].audio.volume = Mathf.Lerp(Particle[particleCount].audio.volume, 0, 0.1f);
                        }
                    
                   
                }
				// suspension compression

				v.y -= Vector3.Dot(data.transform.position - hit.point, Vector3.up / this.transform.lossyScale.x) - wheel.radius;
				v.y = Mathf.Clamp(v.y, -10, data.curY);
				floorContact = floorContact || data.motor;
			}
			else
			{
				if(lvl!=4)
				{
					if(Particle[3] != null)
					{
                        if (particleCount > 1)
                        {
                            ParticleEmitter pe = Particle[particleCount].GetComponent<ParticleEmitter>();
                            pe.emit = false;
                        }
					}

                
				
				}
                // Without ground contact the visual wheel hangs at full suspension travel below
                // its start height.
                v.y = data.startPos.y - suspensionDistance;
			}
            particleCount++;	
            data.transform.localPosition = v;
		}
		


		if(motorizedWheels > 1)
		{
			rpm = rpm / motorizedWheels;
		}

		// Motor RPM moves 5% per step toward the average driven-wheel rpm times the gear ratio.
		// Above 5500 it is pulled back to 5200.
		motorRPM = 0.95f * motorRPM + 0.05f * Mathf.Abs(rpm * gears[currentGear]);
		if (motorRPM > 5500.0f) motorRPM = 5200;
		
		// Every 250 RPM selects one table entry, so 1800 RPM gives index 7, efficiency 1.0. The
		// index is clamped to 0–21. With the negative reverse ratio, newTorque is negative.
		int index = (int)(motorRPM / efficiencyTableStep);
		if (index >= efficiencyTable.Length)
			index = efficiencyTable.Length - 1;
		if (index < 0)
			index = 0;
		float newTorque = torque * gears[currentGear] * efficiencyTable[index];

		foreach(WheelData data in wheels)
		{
			WheelCollider wheel = data.col;
			if(data.motor)
			{
				// Drive is cut when a wheel already spins faster than wantedRPM. Otherwise torque
				// blends 10% toward newTorque, and while braking it is left unchanged.
				if(Mathf.Abs(wheel.rpm) > Mathf.Abs(wantedRPM))
				{
					wheel.motorTorque = 0;
				}
				else
				{
					float curTorque = wheel.motorTorque;
					
					if(!brake)
					{
						wheel.motorTorque = curTorque * 0.9f + newTorque * 0.1f;
					}
				}
			}
			
			if (brake)
				wheel.steerAngle = Mathf.Lerp (wheel.steerAngle, steer * data.maxSteer, 0.02f);
			else {
				// Outside braking, the steer angle shrinks with speed. At 120 km/h with scale 1
				// and a 40 degree limit the divisor is 3, so full steer gives about 13.3 degrees.
				float maxSteeringSpeed = Mathf.Clamp (speed / this.transform.lossyScale.x / maxSteerAngle, 1, maxSteerAngle);
			wheel.steerAngle = steer * (data.maxSteer/ maxSteeringSpeed ); }

		}
		if(audioSource != null)
		{
			// Engine pitch grows from 1 at idle and reaches 1.5 at shiftUpRPM with the defaults
			// (2500 RPM), limited to 1–10.
			float pitch = Mathf.Clamp(1 + (motorRPM - idleRPM) / (shiftUpRPM - idleRPM) * 0.5f, 1, 10);
			
			audioSource.pitch = pitch;
			audioSource.volume = Mathf.MoveTowards(audioSource.volume, 1, 0.02f);
		}
	}

	void OnDrawGizmos()
	{
		// The box and the centre-of-mass sphere are drawn only in the editor while not playing.
		if(!showNormalGizmos || Application.isPlaying) return;
		Matrix4x4 m = Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale);
		Gizmos.matrix = m;
		Gizmos.color = new Color(1, 0, 0, 0.5f);
		Gizmos.DrawCube(Vector3.zero, new Vector3(2, 1.5f, 5));
		Gizmos.DrawSphere(shiftCentre / this.transform.lossyScale.x, 0.2f);
	}
	//столкновение с краями
	void OnTriggerEnter(Collider collider) {
		if(collider.transform.name == "Edge"){
			// Hitting an Edge trigger costs health in proportion to BotMission3.relativeSpeed.
			// Health reaching 0 sets the win flag, and a relative speed above 20 also raises the
			// crash flag.
			HealthM3.currentHP -= 0.08f*BotMission3.relativeSpeed;
			if(HealthM3.currentHP < 0){ HealthM3.currentHP = 0;}
			if(HealthM3.currentHP == 0){ Win.win = true;}
			if(BotMission3.relativeSpeed > 20){
				VehicleControl.crash = true;}
		}
	}
	void OnTriggerStay(Collider coll){}
}
