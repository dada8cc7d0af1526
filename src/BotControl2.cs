/*
 * Drives a four-wheel car body with Unity WheelColliders, using control values copied each physics
 * step from static fields of PoliceBotAI2. Start creates one collider object per wheel transform
 * and sets its suspension and friction. FixedUpdate then reads the AI inputs, handles automatic
 * gear changes, brake lights, per-wheel braking and friction, visual wheel spin and height, and
 * particle and sound effects. It then averages the motor-wheel rpm into motorRPM, which picks
 * drive torque from a gear ratio and an efficiency table. Static fields such as speed, steer,
 * accel, brake, fail and the carWall flags are shared by every instance and readable by other
 * classes.
 */
using UnityEngine;
public class BotControl2 : MonoBehaviour {
    int lvl;
    /// <summary>
    /// carWall flags are set on entering a trigger whose object has the exact matching name and
    /// cleared on leaving it.
    /// </summary>
    public static bool carWall1 = false, carWall2 = false, carWall3 = false, stopLight = false;
    /// <summary>
    /// Product of PoliceBotAI2.steer and PoliceBotAI2.wheelAng; each wheel multiplies it by its own
    /// maxSteer to get a collider angle.
    /// </summary>
    public static float steer;
    bool back;
	public static bool fail;
	float direct;
	float y;
    public bool showNormalGizmos = false;
    public GameObject checkForActive1;
    public Transform wheelFR;
    public Transform wheelFL;
    public Transform wheelBR;
    public Transform wheelBL;
    public Transform carSteer;
    public Light[] brakeLights;
    public AudioClip brakeSound;
    public GameObject brakeParticle;
    AudioSource source;
    
    public AudioSource switchGear;
    
    public float suspensionDistance = 0.2f;
    public float springs = 1000.0f;
    public float dampers = 2.0f;
    /// <summary>
    /// Recomputed from speed every FixedUpdate: the F pair is front sideways friction, B is rear
    /// sideways, BF is rear forward.
    /// </summary>
    float asymptoteF;
    float extremumF;
    float asymptoteB;
    float extremumB;
    float asymptoteBF;
    float extremumBF;

    public bool AutomaticWheelRadius = true;
    public float wheelRadius = 0.25f;
    
    bool hBrake = false;
    
    public float brakeTorque = 300.00f;
    
    
    public float wheelWeight = 3.0f;
 
    public Vector3 shiftCentre = new Vector3(0.0f, -0.25f, 0.0f);
    
    public float maxSteerAngle = 40.00f;
    
    public float shiftDownRPM = 1500.0f;
    public float shiftUpRPM = 2500.0f;
    public float idleRPM = 500.0f;
    

    public float stiffness = 0.5f;
    /// <summary>
    /// Index 0 is reverse (negative ratio, so torque flips sign) and index 1 is first gear;
    /// currentGear indexes this array.
    /// </summary>
    public float[] gears = {-10.0f, 9.00f, 6.00f, 4.50f, 3.00f, 2.50f};
    public bool automatic = true;
    public static float accel;
    public static bool brake;
    float torque;
    
    public JWheelDrive wheelDrive;
 
    /// <summary>
    /// Indexed by motorRPM divided by efficiencyTableStep and clamped to the last entry, e.g.
    /// motorRPM 2000 gives index 8 and a factor of 1.
    /// </summary>
    float[] efficiencyTable = {0.6f,0.65f,0.7f,0.75f,0.8f,0.85f,0.9f,1,1,0.95f,0.8f,0.7f,0.6f,0.5f,0.45f,0.4f,0.36f,0.33f,0.3f,0.2f,0.1f,0.05f};
    float efficiencyTableStep = 250;

    [HideInInspector]
    public int currentGear = 1;
    float shiftDelay;
    
    AudioSource audioSource;
    class WheelData {
        public Transform transform;
        public GameObject go;
        public WheelCollider col;
        public Vector3 startPos;
        public float rotation;
        public float maxSteer;
        public bool motor;
        /// <summary>
        /// Wheel's local y at setup, used as the highest position the visual wheel may be raised
        /// to.
        /// </summary>
        public float curY;
    }
    [HideInInspector]
    public float motorRPM;
    WheelData[] wheels;
    /// <summary>
    /// One slot per wheel in loop order, but only slots 2 and 3 are ever filled, because emitters
    /// are created only when the loop counter exceeds 1.
    /// </summary>
    GameObject[] Particle = new GameObject[4];

    public static float speed;
    float wantedRPM;
    float curRotation;

    /// <summary>
    /// Creates a child "WheelCollider" object at the wheel's position with the car's rotation. Its
    /// radius is copied from a WheelCollider briefly added to the wheel transform itself and then
    /// destroyed. The curY argument is replaced by the wheel's own local y. Throws when the wheel
    /// is not assigned.
    /// </summary>
    WheelData SetWheelParams(Transform wheel, float maxSteer, bool motor, float curY) {
        if (wheel == null) {
            throw new System.Exception("wheel not connected to script!");
        }
 
        //wheel parameter data
        WheelData WD = new WheelData();
 
        //create wheel collider
        GameObject goWheel = new GameObject("WheelCollider");
        goWheel.transform.parent = transform;
        goWheel.transform.position = wheel.position;
        goWheel.transform.eulerAngles = transform.eulerAngles;
 
        curY = wheel.transform.localPosition.y;
        
        WheelCollider collider;

		wheel.transform.gameObject.AddComponent<WheelCollider>();
        collider = (WheelCollider)goWheel.AddComponent(typeof(WheelCollider));
        
        collider.transform.localScale = wheel.transform.localScale;
        collider.radius = wheel.transform.GetComponent<WheelCollider>().radius;
        Destroy(wheel.transform.GetComponent<WheelCollider>());
        
        collider.motorTorque = 0f;
 
        //set wheel data
        WD.transform = wheel;
        WD.curY = curY;
        WD.go = goWheel;
        WD.col = collider;
        // The collider object's local position; its y, minus suspensionDistance, is where the
        // wheel hangs when it has no ground contact.
        WD.startPos = goWheel.transform.localPosition;
        WD.maxSteer = maxSteer;
        WD.motor = motor;

        return WD;
    }
    
    
    float brackF;

    /// <summary>
    /// Resets fail, then picks the centre-of-mass height from BotControl.lvl 1 to 4; any other
    /// level keeps the inspector value.
    /// </summary>
    void Start() {
    	fail = false;
        lvl = BotControl.lvl;
        source = GetComponent(typeof(AudioSource)) as AudioSource;
        if (checkForActive1 != null)
            checkForActive1.SetActive (true);
        if (BotControl.lvl == 1)
            shiftCentre.y = -0.8f;
        if (BotControl.lvl == 2)
            shiftCentre.y = -0.1f;
        if (BotControl.lvl == 3)
            shiftCentre.y = -0.2f;
        if (BotControl.lvl == 4)
            shiftCentre.y = -1.5f;
 
        // Order FR, FL, BR, BL matters: FixedUpdate treats indices 0 and 1 as front and 2 and 3 as
        // rear.
        wheels = new WheelData[4];
        
        // These decide which wheels are flagged as motor wheels and so receive torque and count
        // toward rpm.
        bool front = (wheelDrive==JWheelDrive.Front || wheelDrive==JWheelDrive.All);
        bool rear = (wheelDrive==JWheelDrive.Back || wheelDrive==JWheelDrive.All);
        
        //front right wheel
        wheels[0] = SetWheelParams(wheelFR,maxSteerAngle,front, wheelFR.localPosition.y);
 
        //front left wheel        
        wheels[1] = SetWheelParams(wheelFL,maxSteerAngle,front, wheelFL.localPosition.y);
        
        
        //back right wheel        
        wheels[2] = SetWheelParams(wheelBR,0.0f,rear, wheelBR.localPosition.y);
        
        //back left wheel        
        wheels[3] = SetWheelParams(wheelBL,0.0f,rear, wheelBL.localPosition.y);
        
      
        
        foreach (WheelData data in wheels) {
            WheelCollider col = data.col;
            
            col.suspensionDistance = suspensionDistance;
            
            //suspension spring
            JointSpring js = col.suspensionSpring;
            js.spring = springs;
            js.damper = dampers;
            col.suspensionSpring = js;
 
            // When AutomaticWheelRadius is true the radius copied in SetWheelParams is kept.
            if (!AutomaticWheelRadius) {
                col.radius = wheelRadius;
            }
            
            col.mass = wheelWeight;
 
            //forward friction
            WheelFrictionCurve fFriction = col.forwardFriction;
            fFriction.asymptoteValue = 10000.0f;
            fFriction.extremumSlip = 2.0f;
            fFriction.asymptoteSlip = 20.0f;
            fFriction.stiffness = stiffness;
            col.forwardFriction = fFriction;
 
            //sideways friction
            fFriction = col.sidewaysFriction;
            fFriction.asymptoteValue = 10000.0f;
            fFriction.asymptoteSlip = 2.0f;
            fFriction.stiffness = stiffness;
            col.sidewaysFriction = fFriction;
        }
        
        audioSource = GetComponent(typeof(AudioSource)) as AudioSource;
    }
    void Update() {
        // Velocity magnitude in m/s times 3.6 gives km/h, which every speed threshold below uses.
        speed = rigidbody.velocity.magnitude * 3.6f;
 
        //shift up
        if (Input.GetKeyDown("page up")) {
            ShiftUp();
        }
        //shift down
        if (Input.GetKeyDown("page down")) {
            ShiftDown();
        }
        
    }
    
    public void ShiftUp() {
        float time = Time.timeSinceLevelLoad;
        // Shifting is locked out until shiftDelay: one second after an upshift, 0.1 s after a
        // downshift.
        if (time < shiftDelay) {
            return;
        }
        // The top gear is gears.Length - 1, which is 5 with the default array.
        if (currentGear < gears.Length - 1) {
            currentGear++;
            shiftDelay = time + 1f;
        }
    }
    public void ShiftDown() {
        float time = Time.timeSinceLevelLoad;
        if (time < shiftDelay) {
            return;
        }
        if (currentGear > 0) {
            if (!switchGear.isPlaying)
                switchGear.audio.Play();
            currentGear--;
            shiftDelay = time + 0.1f;
        }
    }
    
    
	public static int sw = 1;

    void FixedUpdate() {
    	// Volume falls with the square of PoliceBotAI2.distance: distance 4 gives 1, distance 8
    	// gives 0.25.
    	source.volume = 16/(PoliceBotAI2.distance * PoliceBotAI2.distance);
    	hBrake = false;
    	// Sideways grip shrinks as speed grows: at 100 km/h asSpeed is 2100, so asymptoteF becomes
    	// 2500 and extremumF 5000; it bottoms out near 333 km/h.
    	float asSpeed = 3000 - 9 * speed;
    	if (asSpeed < 0)
    		asSpeed = 0;
    	float asSpeedB = 3000 - 8.5f * speed;
    	if (asSpeedB < 0)
    		asSpeedB = 0;
    	float AsFront = 400;
    	float AsRear = 420;
    	asymptoteF = asSpeed + AsFront;
    	extremumF = (asSpeed + AsFront) * 2;
    	asymptoteB = asSpeedB + AsRear;
    	extremumB = (asSpeedB + AsRear) * 2;
    	asymptoteBF = 10000;
    	extremumBF = 20000;
    	// When steering is almost straight, every curve uses the high fixed 10000/20000 values
    	// instead of the speed-based ones.
    	if (Mathf.Abs(steer) < 0.05f) {
    		asymptoteF = 10000;
    		extremumF = 20000;
    		asymptoteB = 10000;
    		extremumB = 20000;
    		asymptoteBF = 10000;
    		extremumBF = 20000;
    	}
    	
    	float dt = Time.fixedDeltaTime;
    	// Reassigned every step because shiftCentre.z is changed below according to accel and
    	// gear.
    	rigidbody.centerOfMass = shiftCentre;
		// Inputs are copied only while checkForActive1 is null or active; otherwise the static
		// values keep whatever they held last.
		if ((checkForActive1 == null) || (checkForActive1.active)) {
			accel = PoliceBotAI2.accel;
			torque = PoliceBotAI2.torque;
			back = PoliceBotAI2.back;
			stopLight = PoliceBotAI2.stopLight;
			steer = PoliceBotAI2.steer * PoliceBotAI2.wheelAng;
		}

		if (carSteer) {
			carSteer.localEulerAngles = new Vector3(0, 0, -steer * 100);
		}
		foreach (Light light in brakeLights) {
			// Brake lights ease 10% per step toward 8 when braking, pressing reverse, or nearly
			// stopped, and toward 0 otherwise.
			if (brake || accel < 0 || speed < 1) {
				light.intensity = Mathf.Lerp(light.intensity,8f,0.1f);
			} else {
				light.intensity = Mathf.Lerp(light.intensity,0f,0.1f);
			}
		}
		
		
        // From first gear with negative accel below 5 km/h, it drops into reverse; from reverse
        // with positive accel below 5 km/h, it goes back to first. Otherwise it shifts up above
        // shiftUpRPM while accelerating, and down below shiftDownRPM above first gear. The shift
        // lockout still applies.
        if (automatic && currentGear == 1 && accel < 0) {
            if (speed < 5) {
                ShiftDown();
            }
        } else if (automatic && currentGear == 0 && accel > 0) {
            if (speed < 5) {
                ShiftUp();
            }
        }else if (automatic && motorRPM > shiftUpRPM && accel > 0 && !brake) {
            ShiftUp();
        } else if (automatic && motorRPM < shiftDownRPM && currentGear > 1) {
            ShiftDown();
        }
        if (currentGear == 0) {
            shiftCentre.z = -accel / 3.0f;
            // With the default ratio -10 this threshold is 100 km/h; above it in reverse, accel is
            // negated.
            if (speed < (gears[0] * -10)) {
                accel = -accel;
            }
        } else {
            // Moves the centre of mass back in proportion to throttle and less in higher gears:
            // accel 1 in gear 2 gives z = -0.25.
            shiftCentre.z = -(accel / currentGear) / 2.0f;
        }
        
        // Exponential smoothing: wantedRPM moves 10% per step toward 5500 times accel.
        wantedRPM = (5500.0f * accel) * 0.1f + wantedRPM * 0.9f;
        
        float rpm = 0;
        int motorizedWheels = 0;
        bool floorContact = false;
        int particleEmitterCount = 0;
        Vector3 pos;
        foreach (WheelData data in wheels) {
            WheelCollider col = data.col;
            
            if (data.motor) {
                // With brake held in reverse or first gear, motor wheels add accel times idleRPM
                // instead of their measured rpm. Once the running sum exceeds 1, the centre of
                // mass oscillates between -0.5 and 0.5 along z.
                if (brake == true && currentGear < 2)
                    {rpm += accel * idleRPM;
                    if (rpm > 1)
            {shiftCentre.z = Mathf.PingPong(Time.time*(accel*10), 1) - 0.5f;}
            else
            {shiftCentre.z = 0;}
                    }
                else
                    rpm += col.rpm;
                motorizedWheels++;
            }

            if (brake || accel < 0) {
                // Negative accel brakes every wheel; brake alone brakes only the rear wheels 2 and
                // 3. Both zero wantedRPM.
                if (accel < 0 || (brake && (data == wheels[2] || data == wheels[3]))) {
                    if (brake && accel > 0) {
                        brackF = Mathf.Lerp(brackF,10,accel * Time.deltaTime);
                    } else {
                        brackF = Mathf.Lerp(brackF,5,0.2f * Time.deltaTime);
                    }
                    wantedRPM = 0;
                    col.brakeTorque = brakeTorque;
                    // Freezes the visual spin at curRotation, the last value saved while not
                    // braking; one curRotation is shared by all wheels.
                    data.rotation = curRotation;
                }
            } else {
                // Coasting with zero accel applies 200 brake torque, any throttle just 1.
                col.brakeTorque = (accel == 0) ? 200 :1;
                // brackF drifts toward 1 above 20 km/h, toward 3 between 1 and 20 km/h, and toward
                // 0 at or below 1 km/h; the particle condition tests brackF > 3.
                brackF = (speed > 1) ? ((speed > 20) ? Mathf.Lerp(brackF,1,0.01f) : Mathf.Lerp(brackF,3,0.01f)) : Mathf.Lerp(brackF,0,0.01f);
                curRotation = data.rotation;
            }
            
            if (hBrake) {
                if (data == wheels[0] || data == wheels[1]) {
                    col.brakeTorque = 350;
                }
            }
            
            //update wheel friction
            WheelFrictionCurve fFriction = col.forwardFriction;
            fFriction.extremumSlip = 2.0f;
            fFriction.asymptoteSlip = 20.0f;
            // Only rear wheels get the BF forward values here; front wheels keep the forward curve
            // from Start except for slip and stiffness.
            if (data == wheels[2] || data == wheels[3]) {
                fFriction.asymptoteValue = asymptoteBF;
                fFriction.extremumValue = extremumBF;
            }
            
            fFriction.stiffness = stiffness;
            col.forwardFriction = fFriction;
 
            fFriction = col.sidewaysFriction;
            // Front wheels take the F sideways pair and rear wheels the B pair.
            if (!hBrake) {
                if (data == wheels[2] || data == wheels[3]) {
                    fFriction.asymptoteValue = asymptoteB;
                    fFriction.extremumValue = extremumB;
                }
                if (data == wheels[0] || data == wheels[1]) {
                    fFriction.asymptoteValue = asymptoteF;
                    fFriction.extremumValue = extremumF;
                }
            }
            if (hBrake) {
                if (data == wheels[2] || data == wheels[3]) {
                    fFriction.asymptoteValue = asymptoteB;
                    fFriction.extremumValue = extremumB;
                }
            }
            if (hBrake) {
                if (data == wheels[0] || data == wheels[1]) {
                    fFriction.asymptoteValue = asymptoteF;
                    fFriction.extremumValue = extremumF;
                }
            }
            fFriction.stiffness = stiffness;
            col.sidewaysFriction = fFriction;
 
            //update position & rotation
            data.rotation = Mathf.Repeat(data.rotation + dt * col.rpm * 360.0f / 60.0f, 360.0f);
            data.transform.localRotation = Quaternion.Euler(data.rotation, col.steerAngle, 0.0f);
            
            pos = data.transform.localPosition;
            
            //find contact
            WheelHit contact;
            if (col.GetGroundHit(out contact)) {
                // Only the rear wheels reach this block. Each slot's emitter is created once,
                // parented to the car, and given an AudioSource with brakeSound.
                if (brakeParticle && particleEmitterCount > 1) {
                    if (Particle[particleEmitterCount] == null) {
                        Particle[particleEmitterCount] = Instantiate(brakeParticle, data.transform.position, Quaternion.identity) as GameObject;
                        Particle[particleEmitterCount].name = "WheelParticle";
                        Particle[particleEmitterCount].transform.parent = transform;
                        Particle[particleEmitterCount].AddComponent<AudioSource>().clip = brakeSound;
                    }
                    ParticleEmitter emitter = Particle[particleEmitterCount].GetComponent<ParticleEmitter>();
                    // Because && binds tighter than ||, this holds either when braking or skidding
                    // above 10 km/h, or at full throttle below 60 km/h while not reversing.
                    if ((brake || brackF > 3 || accel < 0) && speed > 10 || speed < 60 && accel == 1 && !back ) {
                        if (accel < 0 || ((brake || brackF > 3) && (data == wheels[2] || data == wheels[3])) || speed < 60 && accel == 1 && !back) {
                            if (!Particle[particleEmitterCount].audio.isPlaying) {
                                Particle[particleEmitterCount].audio.Play();
                            }
                            emitter.emit = true;
                            // Skid volume grows with speed: 12.5 km/h gives 0.5, 25 km/h or more
                            // gives 1.
                            Particle[particleEmitterCount].audio.volume = Mathf.Clamp(speed/25,0,1);
                        }
                    } else {
                        emitter.emit = false;
                        Particle[particleEmitterCount].audio.volume = Mathf.Lerp(Particle[particleEmitterCount].audio.volume , 0.0f, 0.1f);
                    }

                }
                
                // Lowers the wheel by the gap between its centre and the contact point minus the
                // radius, so the visual wheel sits on the ground.
                pos.y -= Vector3.Dot(data.transform.position - contact.point, Vector3.up / transform.lossyScale.x) - col.radius;
                //limit wheels to suspension
                pos.y = Mathf.Clamp(pos.y, -10.0f, data.curY);
                floorContact = floorContact || data.motor;
            } else {
                if (particleEmitterCount > 1 && Particle[particleEmitterCount] != null){
                    ParticleEmitter emitter1 = Particle[particleEmitterCount].GetComponent<ParticleEmitter>();
                    emitter1.emit = false;
                }
                pos.y = data.startPos.y - suspensionDistance;
            }
            particleEmitterCount++;
            
            //update wheel pos
            
            data.transform.localPosition = pos;
        }

        // Averages over the motor wheels; with none, rpm stays 0.
        if (motorizedWheels > 1) {
            rpm = rpm / motorizedWheels;
        }
        // motorRPM moves 5% per step toward |average rpm × gear ratio|, e.g. 300 rpm in first
        // (9.0) targets 2700.
        motorRPM = 0.95f * motorRPM + 0.05f * Mathf.Abs(rpm * gears[currentGear]);
        

        
        // Any value above 5500 is pulled back to 5200 rather than to 5500.
        if (motorRPM > 5500.0f) {
            motorRPM = 5200.0f;
        }

        int index = (int) (motorRPM / efficiencyTableStep);
        if (index >= efficiencyTable.Length) {
            index = efficiencyTable.Length - 1;
        }
        if (index < 0) {
            index = 0;
        }

        // In reverse the negative ratio makes this torque negative.
        float newTorque = torque * gears[currentGear] * efficiencyTable[index];
        
        foreach (WheelData data in wheels) {
            WheelCollider col = data.col;
            
            if (data.motor) {
                // Torque is cut while the wheel spins faster than |wantedRPM|. Otherwise it eases
                // 10% toward newTorque, or keeps its previous value while brake is held.
                if (Mathf.Abs(col.rpm) > Mathf.Abs(wantedRPM)) {
                    col.motorTorque = 0;
                } else  {
                    float curTorque = col.motorTorque;
                    if (!brake) {
					col.motorTorque = (curTorque * 0.9f + newTorque * 0.1f);
                    }
                }
            } 
            if (brake) {
                // While braking, the angle eases 2% per step toward full lock; rear wheels have
                // maxSteer 0 and never turn.
                col.steerAngle = Mathf.Lerp(col.steerAngle,steer * data.maxSteer,0.02f );
            } else {
                // Steering is reduced at speed: at 80 km/h with scale 1 and maxSteerAngle 40,
                // steerMax is 2, halving the angle. Below 40 km/h it stays 1.
                float steerMax = Mathf.Clamp(speed / transform.lossyScale.x / maxSteerAngle,1, maxSteerAngle);
                col.steerAngle = steer * (data.maxSteer / steerMax);                  
            }
        }
 
        if (audioSource != null) {
            // Pitch is 1 at idleRPM and rises 0.5 over the span up to shiftUpRPM, so 2500 rpm
            // gives 1.5 with the defaults; it is clamped to [1, 10].
            float pitch = Mathf.Clamp(1.0f + (motorRPM - idleRPM) / (shiftUpRPM - idleRPM) * 0.5f,1, 10);
            audioSource.pitch = pitch;
            audioSource.volume = Mathf.MoveTowards(audioSource.volume,1,0.02f);
        }
    }

    /// <summary>
    /// Editor-only preview of the car box and centre of mass, drawn in the car's local space;
    /// shiftCentre is divided by scale.x to match that matrix.
    /// </summary>
    void OnDrawGizmos() {
        if (!showNormalGizmos || Application.isPlaying) {
            return;
        }
 
        //translate
        var matrix = Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale);
        Gizmos.matrix = matrix;
 
        //box
        Gizmos.color = new Color(1, 0, 0, 0.5f);
        Gizmos.DrawCube(Vector3.zero, new Vector3(2, 1.5f, 5));
 
        //weight point
        Gizmos.DrawSphere(shiftCentre /transform.lossyScale.x, 0.2f);
    }
       
    /// <summary>
    /// Matching is by exact GameObject name, so a renamed wall never sets its flag.
    /// </summary>
    void OnTriggerEnter(Collider collider) {
		if(collider.gameObject.name == "CarWall1") {
			carWall1 = true;
		}
		if(collider.gameObject.name == "CarWall2") {
			carWall2 = true;
		}
		if(collider.gameObject.name == "CarWall3") {
			carWall3 = true;
		}
     }
    
    void OnTriggerStay (Collider coll) {
    }
 
	void OnTriggerExit(Collider coll) {
		if (coll.gameObject.name == "CarWall1") {
			carWall1 = false;
		}
		if (coll.gameObject.name == "CarWall2") {
			carWall2 = false;
		}
		if (coll.gameObject.name == "CarWall3") {
			carWall3 = false;
		}
	}
	
	

}
