using System;
using UnityEngine;

/// <summary>
/// Drives this car's wheel colliders, gears, brake lights, skid smoke and engine audio from values
/// read off PoliceBotAI3 each physics step. The public static fields are shared by every instance
/// of this script.
/// </summary>
public class BotControl3 : MonoBehaviour
{
	
	private int lvl;
	private GameObject[] Particle = new GameObject[4];
	
	public static bool carWall1;
	public static bool carWall2;
	public static bool carWall3;
	
	public bool showNormalGizmos; /// show editor gizmos

	// WHEELS
	public float suspensionDistance = 0.2f;
	public float springs = 1000;
	public float dampers = 2;
	public bool AutomaticWheelRadius = true;
	public float wheelRadius = 0.25f; // Unused if AutomaticWheelRadius set to true
	public float brakeTorque = 300;
	public float wheelWeight = 3; // wheel colliders mass
	public Vector3 shiftCentre = new Vector3(0, -0.25f, 0); // shifting vehicle center of mass
	public float maxSteerAngle = 40; // Max turn ingle
	
	// SPECIAL EFFECTS
	public static bool stopLight;

	// AUDIO
	public static float steer;
	private AudioSource source;    // Allow us to modify the source.

	// ENGINE
	public GameObject checkForActive1;  
	public Transform wheelFR;  // Transform mesh to wheel collider
	public Transform wheelFL;  // Transform mesh to wheel collider
	public Transform wheelBR;  // Transform mesh to wheel collider
	public Transform wheelBL;  // Transform mesh to wheel collider
	public Transform carSteer; // Just for animations
	public Light[] brakeLights; // Light to control
	public AudioClip brakeSound;
	public GameObject brakeParticle;
	public AudioSource switchGear;
	public float shiftDownRPM = 1500;  // RPM to try to achive on shiftdown
	public float shiftUpRPM = 2500; // RPM to try to achive on shiftup
	public float idleRPM = 500; // celocity in idle
	public float[] gears = new float[6] { -10, 9, 6, 4.5f, 3, 2.5f }; // trnasmission gears
	public float stiffness = 0.5f;  // global wheel friciton control
	public bool automatic = true;   // Automatic or manual shifting
	private bool back;

	/// <summary>
	/// Torque multiplier per RPM band, each band efficiencyTableStep (250) RPM wide. For example,
	/// 1800 RPM gives index 7 and a factor of 1.0.
	/// </summary>
	private float[] efficiencyTable = new float[] { 0.6f, 0.65f, 0.7f, 0.75f, 0.8f, 0.85f, 0.9f, 1f, 1f, 0.95f, 0.8f, 0.7f, 0.6f, 0.5f, 0.45f, 0.4f, 0.36f, 0.33f, 0.3f, 0.2f, 0.1f, 0.05f };
	private float efficiencyTableStep = 250;

	[HideInInspector]
	public int currentGear = 1;

	private float asymptoteF;  // Fron end  forward axis stiffness. optimal value [200, 8000]
	private float extremumF;  // Front end forward axis side (turn) stiffness. optimal [2000, 10000]
	private float asymptoteB;  // Rear end forward axis. optimal [1000, 10000]
	private float extremumB;  // Rear end forward axis. optimal [1000, 10000]
	private float asymptoteBF; // back wheel forward stiffness
	private float extremumBF; // back wheel forward stiffness
	
	public static bool fail;

	private float direct;
	private float y;
	
	
	// HBRAKE 

	public static float speed;
	private WheelData[] wheels;
	private bool hBrake;
	
	
	// AUTOMATIC WHEELRADIUS
	
	private WheelData SetWheelParams(Transform wheel, float maxSteer, bool motor, float curY)
	{
		// Each wheel gets its own child collider object at the mesh position. The mesh is only
		// moved and rotated to follow that collider.
		if (wheel == null)
		{
			throw new Exception("wheel not connected to script!");
			
		}

		// Wheel setup            
		var wd = new WheelData();

		// Instantiate empty, uniform wheel collider
		GameObject go = new GameObject("WheelCollider");

		// Make parenting    
		go.transform.parent = transform;

		// Bring wheel to transform position
		go.transform.position = wheel.position;
		// Alight it with car rotation
		go.transform.eulerAngles = transform.eulerAngles;	
		
		// The curY argument is replaced by the mesh's own local height. This value later caps how
		// high the mesh may rise on its suspension.
		curY = wheel.transform.localPosition.y;
		
		
		// A temporary WheelCollider on the mesh sizes itself to the mesh. Its radius is copied to
		// the new collider, and then it is destroyed.
		wheel.transform.gameObject.AddComponent<WheelCollider>();
		
		
		// Add wheel collider component
		WheelCollider wc = (WheelCollider)go.AddComponent(typeof(WheelCollider));
		
		// Scale just to make center of the same sphere, that mesh one
		wc.transform.localScale = wheel.transform.localScale;            

		// set wheel collider radius same to mesh one
		wc.radius = wheel.transform.GetComponent<WheelCollider>().radius;

		// Old collider destroy...
		UnityEngine.Object.Destroy(wheel.transform.GetComponent<WheelCollider>());

		wc.motorTorque = 0;

		wd.transform = wheel;
		wd.curY = curY;
		wd.go = go;
		wd.col = wc;
		// When the wheel is airborne, the mesh drops to startPos.y minus suspensionDistance.
		wd.startPos = go.transform.localPosition;

		wd.maxSteer = maxSteer;
		wd.motor = motor;
		
		
		return wd;
	}


	private void Start()
	{
		fail = false;
		
		lvl = BotControl.lvl;
		
		source = (AudioSource) GetComponent(typeof(AudioSource));
		
		if (checkForActive1 != null)
			checkForActive1.SetActive (true);
		
		// Centre-of-mass height depends on the level. Other levels keep the inspector value.
		if (BotControl.lvl == 1) 
			shiftCentre.y = -0.8f;
		if (BotControl.lvl == 2)
			shiftCentre.y = -0.1f;
		if (BotControl.lvl == 3)
			shiftCentre.y = -0.2f;
		if (BotControl.lvl == 4)
			shiftCentre.y = -1.5f;
		
			
		
		// Make 4 wheel data containters
		wheels = new WheelData[4];
		
		// Set wheels
		bool fwd = wheelDrive == JWheelDrive.Front || wheelDrive == JWheelDrive.All;
		bool bwd = wheelDrive == JWheelDrive.Back || wheelDrive == JWheelDrive.All;
		// Index order matters: later code treats 0 and 1 as front wheels and 2 and 3 as rear. Only
		// the front wheels get a steer angle.
		wheels[0] = SetWheelParams(wheelFR, maxSteerAngle, fwd, wheelFR.localPosition.y);
		wheels[1] = SetWheelParams(wheelFL, maxSteerAngle, fwd, wheelFL.localPosition.y);
		wheels[2] = SetWheelParams(wheelBR, 0, bwd, wheelBR.localPosition.y);
		wheels[3] = SetWheelParams(wheelBL, 0, bwd, wheelBL.localPosition.y);

		// Set wheel collider defaults
		foreach (var w in wheels)
		{
			WheelCollider col = w.col;

			// Set properties
			col.suspensionDistance = suspensionDistance;
			// suspensionSpring is a struct, so it is edited as a copy and assigned back. The
			// friction curves below work the same way.
			var spr = col.suspensionSpring; spr.spring = springs; spr.damper = dampers;
			col.suspensionSpring = spr;

			// If turn on automatic radius
			if (AutomaticWheelRadius == false)
				col.radius = wheelRadius;

			col.mass = wheelWeight;

			// adjust wheel frictions
			// Cache friction curve
			var fc = col.forwardFriction;

			// Adjust friction curve
			fc.asymptoteValue = 10000f; fc.extremumSlip = 2f; 
			fc.asymptoteSlip = 20f; fc.stiffness = stiffness;
			col.forwardFriction = fc;

			// Side friction
			fc = col.sidewaysFriction;
			fc.asymptoteValue = 10000f; fc.asymptoteSlip = 2f; 
			fc.stiffness = stiffness;
			col.sidewaysFriction = fc;

			// Done 
		}

		// This is the same first AudioSource that source already holds, so both volume writes in
		// FixedUpdate land on one component.
		audioSource = (AudioSource)GetComponent (typeof(AudioSource));
	}

	
	
	/// <summary>
	/// speed is in km/h (m/s times 3.6) and is shared statically.
	/// </summary>
	private void Update()
	{
		// Play with shifts and speed
		
		// Speed 
		speed = rigidbody.velocity.magnitude * 3.6f;

		// Shiftup
		if (Input.GetKeyDown("page up"))
			ShiftUp();

		// ShiftDown
		if (Input.GetKeyDown("page down"))
			ShiftDown();
	}
	
	
	[HideInInspector]
	public float motorRPM; // dont mark!!
	private float wantedRPM;
	private float curRotation;
	private float brackF;
	
	
	// shifting controls

	public static int sw = 1;
	
	void OnDrawGizmos()
	{
		// Draws only in edit mode. The sphere is divided by x scale because the gizmo matrix
		// already applies scale.
		if (!showNormalGizmos || Application.isPlaying) return;

		// Draw machine
		var matrix = Matrix4x4.TRS( transform.position,  transform.rotation,  transform.lossyScale);
		Gizmos.matrix = matrix;

		Gizmos.color = new Color(1, 0, 0, 0.5f);

		
		Gizmos.DrawCube(Vector3.zero, new Vector3(2f, 1.5f, 5f));
		     

		Gizmos.DrawSphere(shiftCentre / transform.lossyScale.x, 0.2f);
	}
	
	// wheel segments class
	
	private class WheelData
	{
		public Transform transform;       // Wheel mesh
		public GameObject go;             // Wheel collider and data container
		public WheelCollider col;         // Main wheel collider
		public Vector3 startPos;        // Mesh start pos
		public float rotation;      // Rotation
		public float maxSteer;	    // Max steer angle
		public bool motor;			// Has a motor torque?
		public float curY;
	}

	
	/// <summary>
	/// Flags are matched by object name and are static, so any instance sets them for all.
	/// </summary>
	void OnTriggerEnter(Collider collider){
		if (collider.gameObject.name == "CarWall1")
			carWall1 = true;
		if (collider.gameObject.name == "CarWall2")
			carWall2 = true;
		if (collider.gameObject.name == "CarWall3")
			carWall3 = true;
	}
	
	void OnTriggerStay (Collider coll){
	}
	
	void OnTriggerExit (Collider coll){
		if (coll.gameObject.name == "CarWall1")
			carWall1 = false;
		if (coll.gameObject.name == "CarWall2")
			carWall2 = false;
		if (coll.gameObject.name == "CarWall3")
			carWall3 = false;
	}

	
	
	private AudioSource audioSource;
	
	public static float accel;
	public void ShiftUp()
	{
		float t = Time.timeSinceLevelLoad;
		// shiftDelay is the earliest time the next shift may happen. An upshift blocks shifting
		// for 1 s, a downshift for 0.1 s.
		if (t < shiftDelay) return;

		// Gear 0 is reverse (negative ratio) and gear 1 is first.
		if (currentGear < gears.Length - 1)
		{
			currentGear++;
			shiftDelay = t + 1.0f;
		}
	}

	public void ShiftDown()
	{
		float t = Time.timeSinceLevelLoad;
		if (t < shiftDelay) return;

		if (currentGear > 0)
		{
			if (!switchGear.isPlaying)
			{
				switchGear.audio.Play();
			}

			currentGear--;
			shiftDelay = t + 0.1f;
		}
	}

	private float shiftDelay;

	public static bool brake;
	private float torque;
	public JWheelDrive wheelDrive;
	
	private void FixedUpdate()
	{
		// Volume falls with the inverse square of distance to the player: 1 at 4 m, 0.25 at 8 m.
		source.volume = 16/(PoliceBotAI3.distance*PoliceBotAI3.distance);
		
		hBrake = false;
		
		// Side grip shrinks with speed. At 100 km/h, c is 2100, so the front asymptote is 2500 and
		// the front extremum 5000. c floors at 0 above about 333 km/h.
		float c = 3000-9*speed;
		if (c < 0)
			c = 0;
		
		float d = 3000-8.5f*speed;
		if (d < 0)
			d = 0;
		
		float a = 400;
		float s = 420;
		
		asymptoteF = c+a;
		extremumF = (c+a)*2;
		asymptoteB = d+s;
		extremumB = (d+s)*2;
		asymptoteBF = 10000;
		extremumBF = 20000;

	
		// With near-straight steering, every wheel gets full grip.
		if (Mathf.Abs(steer) < 0.05f)
		{
			asymptoteF = 10000;
			extremumF = 20000;
			asymptoteB = 10000;
			extremumB = 20000;
			asymptoteBF = 10000;
			extremumBF = 20000;
		}
			
		// smooth engine revolution
		float ft = Time.fixedDeltaTime;
		rigidbody.centerOfMass = shiftCentre;
		
		
		// Inputs are copied only while checkForActive1 is unset or active. Otherwise the previous
		// values stay.
		if (checkForActive1 == null || checkForActive1.active)
		{
			accel = PoliceBotAI3.accel;
			torque = PoliceBotAI3.torque;
			back = PoliceBotAI3.back;
			stopLight = PoliceBotAI3.stopLight;
			steer = PoliceBotAI3.steer * PoliceBotAI3.wheelAng;
		}
		
		
			

		// and front steering animation
		if (carSteer)
		{
			carSteer.localEulerAngles = new Vector3(0, 0, -steer * 100);
		}

		// brake lights
		 
		foreach (var l in brakeLights)
		{
			// Lights ease 10% per step toward 8 when braking, on negative throttle, or below 1
			// km/h; otherwise they ease toward 0.
			if (brake || accel < 0f || speed < 1f)
			{
				l.intensity = Mathf.Lerp(l.intensity, 8, 0.1f);
			}
			else
			{
				l.intensity = Mathf.Lerp(l.intensity, 0, 0.1f);
			}
		}

		// Below 5 km/h, negative throttle in first drops to reverse and positive throttle in
		// reverse goes to first. Otherwise gears follow shiftUpRPM and shiftDownRPM, never
		// dropping below first.
		if (automatic && (currentGear == 1) && (accel < 0f))
		{
			if (speed <5f)
			{
				ShiftDown();
			}

		}
		else if (automatic && (currentGear == 0) && accel > 0f)
		{
			if (speed <5f)
			{
				ShiftUp();
			}

		}
		else if (automatic && motorRPM > shiftUpRPM && accel > 0f && brake == false)
		{
			ShiftUp();
		}
		else if (automatic && motorRPM < shiftDownRPM && currentGear > 1)
		{
			ShiftDown();
		}

		// allow not accelerating due smooth deceleration to neutral
		if (currentGear == 0)
		{
			// is neutral, so slow down...
			shiftCentre.z = -accel / 3;

			// drive wheels backward when rpm is low and backward
			if (speed < gears[0] * -10)
				accel = -accel;
		}

		else
		{
			// Throttle shifts the centre of mass back by accel / gear / 2, e.g. 0.25 at full
			// throttle in second.
			shiftCentre.z = -(accel / currentGear) / 2;
		}

		// Exponential average that settles at 5500 times accel, e.g. 5500 at full throttle.
		wantedRPM = 5500f * accel * 0.1f + wantedRPM * 0.9f;
		float rpm = 0;
		int motorizedWheels = 0;
		bool floorContact = false;
		int particleEmitter = 0; 
		
		// loop all wheels and set data
		foreach (var w in wheels)
		{
			var col = w.col;
			
		// RPM calculation.
			if (w.motor)
			{
				// Braking in reverse or first replaces wheel rpm with accel times idleRPM and
				// rocks the body through the centre of mass.
				if (brake && currentGear < 2)
				{
					rpm += accel * idleRPM;
					if (rpm > 1)
						shiftCentre.z = (Mathf.PingPong(Time.time *(accel*10), 1f)-0.5f);
					else
						shiftCentre.z = 0;
				}
				else
					rpm += col.rpm;

				motorizedWheels++;
			}
			
			

		// Hand broke effect, brakng and fwd speed drop

			if (brake || accel < 0)
			{
				// Negative throttle brakes every wheel. The brake flag alone brakes only the rear
				// wheels.
				if (accel < 0 || (brake && (w == wheels[2] || w == wheels[3]))) {
				// Manual braking
					
					if (brake && accel > 0) {
					brackF = Mathf.Lerp (brackF, 10, accel*Time.deltaTime);
					} else {
					brackF = Mathf.Lerp (brackF, 5, 0.2f*Time.deltaTime);
					}

					wantedRPM = 0;
					col.brakeTorque = brakeTorque;
					w.rotation = curRotation;
					
				}
			}
			else
				// Engine brake
			{
				// Coasting (accel 0) applies 200 of engine-brake torque, while any throttle leaves
				// 1.
				col.brakeTorque = accel == 0 ? 200f : 1;
				
				if (speed  > 1)
				{
					if (speed > 20)
						brackF = Mathf.Lerp(brackF, 1, 0.01f);
					else
						brackF = Mathf.Lerp(brackF, 3, 0.01f);
				}
				else
					brackF = Mathf.Lerp(brackF, 0, 0.01f);

				curRotation = w.rotation;
			}

			// Hand brake
			if (hBrake)
			{
				if (w == wheels[0] || w == wheels[1])
				{
					col.brakeTorque = 350;
				}
			}
				
			
		// Friction forward
			var fc = col.forwardFriction;
			fc.extremumSlip = 2f; 
			fc.asymptoteSlip = 20f;
			
			// Only the rear wheels get these forward values. The front wheels keep their curve
			// from Start.
			if (w == wheels[2] || w == wheels[3]){
				fc.asymptoteValue = asymptoteBF; fc.extremumValue = extremumBF;
			}

			
			// global wheel friciton control (smooth driving)
			fc.stiffness = stiffness;
			
			
			// apply to global
			col.forwardFriction = fc;
			

		// Friction sideway
			fc = col.sidewaysFriction;
			
			// Both axles take the speed-scaled side grip whether or not hBrake is set.
			if (!hBrake){
				if (w == wheels[2] || w == wheels[3]){
					fc.asymptoteValue = asymptoteB; fc.extremumValue = extremumB;
				}
				
				if (w == wheels[0] || w == wheels[1]){
					fc.asymptoteValue = asymptoteF; fc.extremumValue = extremumF;
				}
			}
			
			if (hBrake){
				if (w == wheels[2] || w == wheels[3]){
					fc.asymptoteValue = asymptoteB; fc.extremumValue = extremumB;
				}
			}
			
			if (hBrake){
				if (w == wheels[0] || w == wheels[1]){
					fc.asymptoteValue = asymptoteF; fc.extremumValue = extremumF;
				}
			}
			
			// global wheel friciton control (smooth driving)
			fc.stiffness = stiffness;
			
			// apply to global
			col.sidewaysFriction = fc;
			

		// Wheel mesh rotation
			w.rotation = Mathf.Repeat(w.rotation + ft * col.rpm * 360.0f / 60.0f, 360.0f);


			// Mesh spin is rpm times 360 / 60 degrees per second times the step, wrapped to 0-360.
			w.transform.localRotation = Quaternion.Euler(w.rotation, col.steerAngle, 0);

		// Mesh position
			Vector3 localPos = w.transform.localPosition;
			
			
			
			// if wheel touches ground, align with it
			WheelHit hit;
			if (col.GetGroundHit(out hit))
			{
			// Drift smoke and sounds
				if (brakeParticle && particleEmitter > 1)
				{
					
					// particleEmitter > 1 restricts smoke to the rear wheels (loop index 2 and 3).
					// Each emitter is created on first ground contact and then reused.
					if (Particle [particleEmitter] == null)
						{
							Particle[particleEmitter] = Instantiate(brakeParticle, w.transform.position, Quaternion.identity) as GameObject;
							Particle[particleEmitter].name = "WheelParticle";
							Particle[particleEmitter].transform.parent = transform;
							Particle [particleEmitter].AddComponent<AudioSource>().clip = brakeSound;
						}
					
					
					var em = Particle[particleEmitter].GetComponent<ParticleEmitter>();
					// && binds before ||. Smoke runs when braking or sliding above 10 km/h, or at
					// full forward throttle below 60 km/h.
					if ( (brake == true || brackF > 3 || accel < 0) && speed >10 || speed<60 && accel == 1 && back == false)
					{
					//smoke and sound particle are producted depending on speed, car slide,accel to break
						
						if ((accel < 0 || ((brake == true || brackF > 3 ) && (w == wheels[2] || w == wheels[3])) ) || (speed<60 && accel == 1 && back == false)) {
							if (Particle[particleEmitter].audio.isPlaying == false)
							{
								Particle[particleEmitter].audio.Play();
							}
							
							em.emit = true;
							Particle[particleEmitter].audio.volume = Mathf.Clamp(speed/25, 0, 1);
							
						}
						
					}
					else
						// there is no smoke - particle creation
					{
						em.emit = false;
						Particle[particleEmitter].audio.volume = Mathf.Lerp(Particle[particleEmitter].audio.volume, 0 , 0.1f);
					}
				}
				
				

				// Moves the mesh so its radius meets the hit point, capped so it never rises above
				// its rest height curY.
				localPos.y -= Vector3.Dot(w.transform.position - hit.point, Vector3.up / transform.lossyScale.x) - col.radius;
				localPos.y = Mathf.Clamp(localPos.y, -10, w.curY);
				
				// Only driven wheels count as floor contact.
				floorContact = floorContact || w.motor;
			}
				// if not touching... 
			else
			{

		// Particle with no friction
				if (Particle [particleEmitter] != null && particleEmitter > 1) {
				
				var em1 = Particle[particleEmitter].GetComponent<ParticleEmitter>();
				em1.emit = false;
				}
				
				// shocks animation
				localPos.y = w.startPos.y - suspensionDistance;
			}
			// Must advance for every wheel, airborne or not, because it doubles as the wheel
			// index.
			particleEmitter++;
			w.transform.localPosition = localPos;

			// done :)
			
		}

		
	// MOTOR FORCE
		
		
		
		// sync motor rpm to average wheel rpm
		if (motorizedWheels > 1)
		{
			// Averages over the driven wheels. With one driven wheel, the sum already is the
			// average.
			rpm /= motorizedWheels;
		}

		// Takes 5% of the geared wheel rpm per step. Above 5500 it drops back to 5200.
		motorRPM = 0.95f * motorRPM + 0.05f * Mathf.Abs(rpm * gears[currentGear]);
		if (motorRPM > 5500f) motorRPM = 5200f;
			

		int index = (int) (motorRPM / efficiencyTableStep);
		if (index >= efficiencyTable.Length) index = efficiencyTable.Length - 1;
		if (index < 0) index = 0;

		float newTorque = torque * gears[currentGear] * efficiencyTable[index];

		foreach (var w in wheels)
		{
			var col = w.col;

		// MOTOR
			if (w.motor)
			{
				// Torque is cut once the wheel outspins wantedRPM. Otherwise it eases 10% toward
				// newTorque, and it holds while braking.
				if (Mathf.Abs(col.rpm) > Mathf.Abs(wantedRPM))
				{
					col.motorTorque = 0;
				}
				else
				{
					float curTorque = col.motorTorque;
					if (brake == false){
						col.motorTorque = curTorque * 0.9f + newTorque * 0.1f;
					}
				}
			}
		
		
		// drive steering
			if(brake == true){
				col.steerAngle = Mathf.Lerp(col.steerAngle, steer * w.maxSteer, 0.02f);
			} else {
				// Steering narrows with speed. At 80 km/h with scale 1 and maxSteerAngle 40, tR is
				// 2, giving half lock. tR never drops below 1.
				float tR = Mathf.Clamp(speed/transform.lossyScale.x/maxSteerAngle,1, maxSteerAngle);
				col.steerAngle = steer * (w.maxSteer/tR);
			}
			
		}
		
		
	// MOTOR SOUNDS
		if (audioSource != null)
		{
			// calc pitch and gain
			float p = Mathf.Clamp(1f + ( motorRPM - idleRPM ) / ( shiftUpRPM - idleRPM ) * 0.5f, 1f, 10f);
			// modify
			audioSource.pitch = p;
			audioSource.volume = Mathf.MoveTowards(audioSource.volume, 1.0f, 0.02f);
		}
	}

	
	} 
