/*
 * Drives an AI police car in a chase that runs forward along the z axis. Update calls AIControl,
 * which refreshes forwardDist from forward raycasts, sets rear-wheel motor and brake torque in
 * driveControl, and steers the transform either along the road in followTheRoad or toward the
 * player in followThePlayer. The lateral target posX is nudged by checkForSides and kept within
 * ±3, then scaled by the car's width around a road centre found by raycasts. Update then animates
 * body pitch, lift and roll, wheel spin, and tyre smoke or water spray from shared state such as
 * speedFactor, isBrake and the per-wheel ground flags. Collisions count crashes toward death, and
 * a dead or stranded car hands off to CameraControl through static flags.
 */
using UnityEngine;

public class PoliceControl : MonoBehaviour {
    
    public Transform carBody; // Link to CarBody object
	public Transform shadow; // Link to carShadow object
	public GameObject backLights;

    public Transform frWheel; // links for wheels inside CarBody
    public Transform flWeel;
    public Transform rrWheel;
    public Transform rlWheel;

    public WheelCollider frWheelCollider; // links to wheels outside
    public WheelCollider flWheelCollider;
    public WheelCollider rrWheelCollider;
    public WheelCollider rlWheelCollider;
    
    /// <summary>
    /// Spawned at the contact point in OnCollisionEnter and parented to this car: the large one on
    /// a fatal or player hit, the small one on a first non-player hit.
    /// </summary>
    public GameObject carExplosionEffectPrefab;
    public GameObject smallExplosionEffectPrefab;
    
    /// <summary>
    /// Tyre smoke per wheel, driven by smokeControl on every location other than 2.
    /// </summary>
    public ParticleSystem LF_smoke;
    public ParticleSystem RF_smoke;
    public ParticleSystem RL_smoke;
    public ParticleSystem RR_smoke;
    
    /// <summary>
    /// Water spray per wheel, driven by waterControl when GameData.SELECTED_LOCATION is 2.
    /// </summary>
    public ParticleSystem FL_water;
    public ParticleSystem FR_water;
    public ParticleSystem RL_water;
    public ParticleSystem RR_water;

    /// <summary>
    /// Yaw in degrees applied by setSteeringAngle on each call; it also angles the front wheel
    /// meshes and picks which side smokes or sprays.
    /// </summary>
    public float steeringAngle;
    /// <summary>
    /// Clamp for steeringAngle, recomputed from speed in setSteeringAngle; smokeControl compares
    /// against three quarters of it.
    /// </summary>
    private float limitAngle;
    /// <summary>
    /// Start replaces motorTorque and brakeTorque with 512 and 1000, and maxVerticalSpeed with 90
    /// or 1.15 times the player's, so the values set here are overwritten.
    /// </summary>
    public float motorTorque = 10;
    public float brakeTorque = 60;
    public float maxVerticalSpeed = 50;
    public float maxSteeringAngle = 10;
    public float minSteeringAngle = 0.25f;
    /// <summary>
    /// Ratio of |steeringAngle| to limitAngle, from 0 to 1, used to skew the front water spray.
    /// </summary>
    private float steeringAngleFactor;
    /// <summary>
    /// Body roll in degrees and its target; Update eases cBodyZRot toward three times the target
    /// and clamps it to ±8.
    /// </summary>
    private float cBodyZRot;
    private float cBodyTargetZRot;

    private Transform trans;
    /// <summary>
    /// Set by driveControl: isVerticalMove while accelerating, isBrake while braking; Update and
    /// the effect methods read them for body pitch, smoke and spray.
    /// </summary>
    private bool isVerticalMove;
    private bool isBrake;

    public float currentZPos;
    /// <summary>
    /// Rounded ground speed from the rear-left wheel, computed in Update; the speed thresholds in
    /// this class (5, 10, 30, 50, 90) compare against it.
    /// </summary>
    public float currentSpeed;
    public float currentXAcce;
    /// <summary>
    /// Pitch and lift of the body mesh, eased toward their targets in Update.
    /// </summary>
    private float targetXAngle;
    private float currentXAngle;

    private float targetYPos;
    private float currentYPos;
    
    /// <summary>
    /// currentSpeed / maxVerticalSpeed capped at 1, refreshed in setSteeringAngle.
    /// </summary>
    private float speedFactor;
    
    private float initCarBodyY;

    /// <summary>
    /// Half the BoxCollider's width and length, read in Start; they size the ray offsets and the
    /// lateral lane step.
    /// </summary>
    private float halfSizeX;
    private float halfSizeZ;

    private float currentVelocityMagnitude;

    /// <summary>
    /// Origin for the forward raycasts in checkForForward and the lane probes in checkForSides.
    /// </summary>
    public Transform routeObj;

    /// <summary>
    /// Per-wheel contact flags; checkGroundHit refreshes one per frame in turn, so each may be up
    /// to four frames old.
    /// </summary>
    bool FL_ground;
    bool FR_ground;
    bool RL_ground;
    bool RR_ground;
    
    public AudioClip crashClip;
	public AudioClip smallCrashClip;
	private AudioSource crashSound;
	private AudioSource smallCrashSound;
    
    /// <summary>
    /// isSlowdown applies a light brake in driveControl; CloseThePlayer sets it only while
    /// checkForSides has set isCanSlowdown.
    /// </summary>
    private bool isSlowdown;
    private bool isCanSlowdown;
    
    public bool isDeath;
	/// <summary>
	/// Only hits from non-player cars increase it; see OnCollisionEnter.
	/// </summary>
	public int crashCount; // 2 to explode
	
	private int layerMask_VehiclePlayer;
	private int layerMask_VehiclePlayerSideBarrier;
	
	/// <summary>
	/// Count of live instances: Start adds one and OnDestroy subtracts one without going below
	/// zero.
	/// </summary>
	public static int policeCount = 0;
	
	private int vehicleLayer;
	private int bigVehicleLayer;
	
	private int policeLayer;
	private int police2Layer;
	
	/// <summary>
	/// The car aims to sit this far ahead of the player in z; driveControl measures throttle and
	/// forced-brake distances from PlayerCarControl.currentZPos + torqueDist.
	/// </summary>
	private float torqueDist = 15;
	/// <summary>
	/// Position and tag of the nearest hit from the last checkForForward; they keep their old
	/// values when no ray hits.
	/// </summary>
	private Vector3 forwardPosition = Vector3.zero;
	private string forwardTag = string.Empty;
	/// <summary>
	/// Nearest forward obstacle distance, refreshed every third frame in AIControl; 9999 means
	/// nothing within 100.
	/// </summary>
	private float forwardDist = 999;
	
	/// <summary>
	/// Two extra AudioSources are added for crash sounds, with volume scaled by GameData.SoundLevel
	/// at creation; the object's own audio component is left for Update to play and stop.
	/// </summary>
	void Awake(){
		crashSound = addAudio(crashClip, false, false, 0.5f*GameData.SoundLevel);
		smallCrashSound = addAudio(smallCrashClip, false, false, 0.15f*GameData.SoundLevel);
	}
	
	void Start(){
		crashCount = 0;
 		
		// Mask for forward rays: other vehicles, the player and both police layers. The side-ray
		// mask below adds side barriers.
		layerMask_VehiclePlayer = 1<<LayerMask.NameToLayer("vehicle")
		                        | 1<<LayerMask.NameToLayer("player")
								| 1<<LayerMask.NameToLayer("bigVehicle")
								| 1<<LayerMask.NameToLayer("police")
								| 1<<LayerMask.NameToLayer("police2");
								
		layerMask_VehiclePlayerSideBarrier = layerMask_VehiclePlayer
										   | 1<<LayerMask.NameToLayer("sideBarrier");
										   
		vehicleLayer = LayerMask.NameToLayer("vehicle");
		bigVehicleLayer = LayerMask.NameToLayer("bigVehicle");
		police2Layer = LayerMask.NameToLayer("police2");
		policeLayer = LayerMask.NameToLayer("police");

		// Cars on the police2 layer start passive and idle: they drive at a flat 200 torque with
		// top speed 90 until the player closes in (see driveControl).
		if (gameObject.layer == LayerMask.NameToLayer("police2")){
			isPassive = true;
			isInIdleMode = true;
		}
		
		policeCount += 1;
		
		// Must follow the police2 check so an idle car gets the flat 90 cap; otherwise the cap is
		// 15% above the player's.
		if (isInIdleMode){
			maxVerticalSpeed = 90;
		} else {
			maxVerticalSpeed = PlayerCarControl.maxVerticalSpeed * 1.15f;
		}
		
		motorTorque = 512;
		brakeTorque = 1000;
		
        trans = transform;
		
		// add additional down force to the car
        rigidbody.centerOfMass += new Vector3(0,-0.9f,0);

		initCarBodyY = carBody.localPosition.y;
		
		// Casts the collider to BoxCollider, so any other collider type here throws an
		// InvalidCastException.
		halfSizeX = ((BoxCollider)gameObject.collider).size.x/2;
		halfSizeZ = ((BoxCollider)gameObject.collider).size.z/2;
		
		// points for checking for side barriers
		rayLF = Vector3.left * halfSizeX + Vector3.forward * halfSizeZ + Vector3.up;
		rayLM = Vector3.left * halfSizeX + Vector3.up;
		rayLR = Vector3.left * halfSizeX + Vector3.back * halfSizeZ + Vector3.up;
		rayRF = Vector3.right * halfSizeX + Vector3.forward * halfSizeZ + Vector3.up;
		rayRM = Vector3.right * halfSizeX + Vector3.up;
		rayRR = Vector3.right * halfSizeX + Vector3.back * halfSizeZ + Vector3.up;
    }
    
    /// <summary>
    /// Clamped at zero because the counter is static and shared by every police car.
    /// </summary>
    void OnDestroy(){
		policeCount -= 1;
		if (policeCount < 0){
			policeCount = 0;
		}
    }
    
    /// <summary>
    /// For 0.25 s after spawn (isPreventVelocity starts true) and after each vehicle collision,
    /// this removes spin, upward velocity and roll from the body.
    /// </summary>
    void FixedUpdate () {
		if (isPreventVelocity){
			rigidbody.angularVelocity = Vector3.zero;
			
			if (rigidbody.velocity.y > 0){
				rigidbody.velocity = new Vector3(rigidbody.velocity.x,
												 0,
												 rigidbody.velocity.z);
			}
			
			trans.rotation = Quaternion.Euler(trans.eulerAngles.x, trans.eulerAngles.y, 0);
			preventVelocityTimeout += Time.fixedDeltaTime;
			
			// OnCollisionEnter resets preventVelocityTimeout to 0, which restarts this window.
			if (preventVelocityTimeout > 0.25f){
				isPreventVelocity = false;
			}
		}
    }

    void Update () {
        AIControl();
        
    	// A car with all four wheels off the ground, or more than 150 units behind the player, is
    	// marked dead after 5 unbroken seconds; any frame back in range resets the timer.
    	if ((!FL_ground && !FR_ground && !RL_ground && !RR_ground) || (trans.position.z < PlayerCarControl.currentPos.z - 150)){
			dieTimeout += Time.deltaTime;
			if (dieTimeout > 5){
				isDeath = true;
				CameraControl.isNeedToKillPolice = true;
			}
    	} else {
    		dieTimeout = 0;
    	}
        
        // The object's own AudioSource plays only in game, with sound on, while the car is alive.
        if (GameData.IsSound && GameStates.CURRENT_GAME_STATE == GameStates.INGAME && !isDeath){
			if (!audio.isPlaying)
				audio.Play();
		} else {
			if (audio.isPlaying)
				audio.Stop();
		}
        
        if (GameData.SELECTED_LOCATION == 2){
			waterControl();
        } else {
        	smokeControl();
        }
        
		checkGroundHit();

		// Accelerating pitches the nose by -3° at standstill, fading to 0 at top speed; braking
		// dips it by up to 5° and raises the body by up to 0.2. For example, speedFactor 0.4 while
		// braking gives 2° pitch and 0.08 lift.
		if (isVerticalMove){
			targetXAngle = -3 * (1-speedFactor);
			targetYPos = 0f;
		} else if (isBrake){
			targetXAngle = 5 * (speedFactor);
			targetYPos = 0.2f * speedFactor;
		} else {
			targetXAngle = 0;
			targetYPos = 0;
		}
		
		// Each frame closes 8 × deltaTime of the gap, about 13% at 60 fps.
		currentXAngle = Mathf.Lerp(currentXAngle, targetXAngle, 8 * Time.deltaTime);
		currentYPos = Mathf.Lerp(currentYPos, targetYPos, 8 * Time.deltaTime);
		
		cBodyZRot = Mathf.Lerp(cBodyZRot, cBodyTargetZRot * 3, 8 * Time.deltaTime);
		
		// Roll is clamped to ±8°, cut to a quarter for camera type 2, and zeroed below speed 10.
		cBodyZRot = Mathf.Max(-8, Mathf.Min(8, cBodyZRot));
		
		if (GameData.CAMERA_TYPE == 2){
			cBodyZRot *= 0.25f;
		}

		if (currentSpeed < 10){
			cBodyZRot = 0;
		}
			
		// The body rises 0.01 per degree of roll, so a full 8° roll lifts it by 0.08.
		carBody.localPosition = new Vector3(carBody.localPosition.x,
											initCarBodyY + currentYPos + Mathf.Abs(cBodyZRot*0.01f),
											carBody.localPosition.z);

		// Roll is written before pitch; the pitch write reads back the z just set, so both reach
		// the mesh.
		carBody.localEulerAngles = new Vector3(carBody.localEulerAngles.x,
												carBody.localEulerAngles.y,
												cBodyZRot);

		carBody.localEulerAngles = new Vector3(currentXAngle,
												carBody.localEulerAngles.y,
												carBody.localEulerAngles.z);
    
    	// wheels rotation
		float rotSpeedR = ((360 / 60) * frWheelCollider.rpm) * Time.deltaTime;
		float rotSpeedL = ((360 / 60) * flWheelCollider.rpm) * Time.deltaTime;
		// rpm × 6 (360/60) is degrees per second, times deltaTime per frame; each rear mesh reuses
		// its side's front-collider rpm.
		frWheel.Rotate(rotSpeedR, 0, 0, Space.Self);
		flWeel.Rotate(rotSpeedL, 0, 0, Space.Self);
		rrWheel.Rotate(rotSpeedR, 0, 0, Space.Self);
		rlWheel.Rotate(rotSpeedL, 0, 0, Space.Self);
		
		// Front wheel meshes show five times the steering yaw, so 2° of steering appears as 10°.
		frWheel.localEulerAngles = new Vector3 (frWheel.localEulerAngles.x,
												(steeringAngle*5) - frWheel.localEulerAngles.z,
												frWheel.localEulerAngles.z);

		flWeel.localEulerAngles = new Vector3(flWeel.localEulerAngles.x,
											  (steeringAngle*5) - flWeel.localEulerAngles.z,		
											  flWeel.localEulerAngles.z);
		
		currentZPos = transform.position.z;
		// 2πr × rpm is distance per minute, and × 60 / 1000 turns it into km/h when the radius is
		// in metres. For example, radius 0.4 at 500 rpm gives 75.4, rounded to 75.
		currentSpeed = Mathf.Round(2*Mathf.PI*rlWheelCollider.radius*rlWheelCollider.rpm*60/1000);
    	
    	if (GameStates.CURRENT_GAME_STATE == GameStates.INGAME){
			currentVelocityMagnitude = rigidbody.velocity.magnitude;
		}
    }

	/// <summary>
	/// Smoke lifetime shrinks from 0.5 s to a 0.1 s floor, and emission rises from 30 to 80 per
	/// second as speedFactor goes from 0 to 1. All four wheels smoke while braking above speed 20,
	/// and the rear pair while accelerating below 40.
	/// </summary>
	void smokeControl(){
		if (GameStates.CURRENT_GAME_STATE == GameStates.INGAME){
			LF_smoke.startLifetime = Mathf.Max(0.1f, 0.5f * (1-speedFactor));
			RF_smoke.startLifetime = Mathf.Max(0.1f, 0.5f * (1-speedFactor));
			RL_smoke.startLifetime = Mathf.Max(0.1f, 0.5f * (1-speedFactor));
			RR_smoke.startLifetime = Mathf.Max(0.1f, 0.5f * (1-speedFactor));
			
			LF_smoke.emissionRate = 30 + (50 * speedFactor);
			RF_smoke.emissionRate = 30 + (50 * speedFactor);
			RL_smoke.emissionRate = 30 + (50 * speedFactor);
			RR_smoke.emissionRate = 30 + (50 * speedFactor);
		
			if ((isBrake && currentSpeed > 20) || (isVerticalMove && currentSpeed < 40)){
				if (isVerticalMove){
					RL_smoke.enableEmission = true;
					RR_smoke.enableEmission = true;
				}

				if (isBrake){
					LF_smoke.enableEmission = true;
					RF_smoke.enableEmission = true;
					RL_smoke.enableEmission = true;
					RR_smoke.enableEmission = true;
				}
			} else {
				LF_smoke.enableEmission = false;
				RF_smoke.enableEmission = false;
				RL_smoke.enableEmission = false;
				RR_smoke.enableEmission = false;
				
				// Outside braking and slow acceleration, a turn beyond 75% of limitAngle smokes
				// one front wheel: RF for a negative angle, LF for a positive one.
				if (Mathf.Abs(steeringAngle) > limitAngle * 0.75f){
					if (steeringAngle < 0){
						LF_smoke.enableEmission = false;
						RF_smoke.enableEmission = true;
					} else {
						LF_smoke.enableEmission = true;
						RF_smoke.enableEmission = false;
					}
				} else {
					LF_smoke.enableEmission = false;
					RF_smoke.enableEmission = false;
				}
			}
			
			// Wheels without ground contact are switched off last, overriding every choice above.
			if (!FL_ground){
				LF_smoke.enableEmission = false;
			}

			if (!FR_ground){
				RF_smoke.enableEmission = false;
			}

			if (!RL_ground){
				RL_smoke.enableEmission = false;
			}

			if (!RR_ground){
				RR_smoke.enableEmission = false;
			}
		} else {
			// for menu and other states
			LF_smoke.enableEmission = false;
			RF_smoke.enableEmission = false;
			RL_smoke.enableEmission = false;
			RR_smoke.enableEmission = false;
		}
	}
	
	/// <summary>
	/// Spray runs only in game above speed 5; the ground flags then switch off airborne wheels, as
	/// in smokeControl.
	/// </summary>
	void waterControl(){
		if (GameStates.CURRENT_GAME_STATE == GameStates.INGAME && currentSpeed > 5){
			FL_water.enableEmission = true;
			FR_water.enableEmission = true;
			RL_water.enableEmission = true;
			RR_water.enableEmission = true;
		
			float offset = 0;

			// Slow acceleration fixes spray lifetime at 0.5 s and lowers gravity by 5; otherwise
			// lifetime grows with speedFactor from a 0.1 s floor.
			if (isVerticalMove && currentSpeed < 40){
				offset = -5;
				FL_water.startLifetime = 0.5f;
				FR_water.startLifetime = 0.5f;
				RL_water.startLifetime = 0.5f;
				RR_water.startLifetime = 0.5f;
			} else {
				FL_water.startLifetime = Mathf.Max(0.1f, 0.5f * speedFactor);
				FR_water.startLifetime = Mathf.Max(0.1f, 0.5f * speedFactor);
				RL_water.startLifetime = Mathf.Max(0.1f, 0.5f * speedFactor);
				RR_water.startLifetime = Mathf.Max(0.1f, 0.5f * speedFactor);
			}
		
			// Base gravity falls from 10 at standstill to a floor of 4, reached at speedFactor
			// 0.6. Steering adds up to 2 on one front side and takes it from the other, and rear
			// spray gets half. For example, speedFactor 0.3 with steeringAngleFactor 0.5 and a
			// negative angle gives base 7, FL 8, FR 6, RL 4, RR 3.
			float gravityModifier = Mathf.Max(4, 10 * (1-speedFactor));
			float plusFL = 0;
			float plusFR = 0;

			if (steeringAngle < 0){
				plusFL = 2 * steeringAngleFactor;
				plusFR = -2 * steeringAngleFactor;
			} else {
				plusFR = 2 * steeringAngleFactor;
				plusFL = -2 * steeringAngleFactor;
			}

			FL_water.gravityModifier = gravityModifier + plusFL + offset;
			FR_water.gravityModifier = gravityModifier + plusFR + offset;

			RL_water.gravityModifier = (gravityModifier + plusFL + offset) * 0.5f;
			RR_water.gravityModifier = (gravityModifier + plusFR + offset) * 0.5f;
			
			if (!FL_ground){
				FL_water.enableEmission = false;
			}

			if (!FR_ground){
				FR_water.enableEmission = false;
			}

			if (!RL_ground){
				RL_water.enableEmission = false;
			}

			if (!RR_ground){
				RR_water.enableEmission = false;
			}
		} else {
			// for menu and other states
			FL_water.enableEmission = false;
			FR_water.enableEmission = false;
			RL_water.enableEmission = false;
			RR_water.enableEmission = false;
		}
	}

	/// <summary>
	/// Casts three 100-unit rays along routeObj's forward axis from one unit up, at the centre and
	/// half a car width to each side, and returns the shortest hit distance, or 9999 if none hit.
	/// Raycast uses only the direction of the 0.15-long vector, not its length.
	/// </summary>
	float checkForForward(){
		RaycastHit hit;
		float val = 9999;
		
		if (Physics.Raycast(routeObj.position + Vector3.up
		                   + routeObj.TransformDirection(Vector3.right * halfSizeX), 
		                   	routeObj.TransformDirection(Vector3.forward * 0.15f),
		                   out hit, 100, layerMask_VehiclePlayer)){
			val = hit.distance;
			forwardPosition = hit.transform.position;
			forwardTag = hit.transform.tag;
		}

		// A later ray replaces the stored hit only when it is strictly nearer.
		if (Physics.Raycast(routeObj.position + Vector3.up
		                    - routeObj.TransformDirection(Vector3.right * halfSizeX), 
		                    routeObj.TransformDirection(Vector3.forward * 0.15f),
		                   out hit, 100, layerMask_VehiclePlayer)
		                    && val > hit.distance){
			val = hit.distance;
			forwardPosition = hit.transform.position;
			forwardTag = hit.transform.tag;
		}
		
		if (Physics.Raycast(routeObj.position + Vector3.up, 
		                   	routeObj.TransformDirection(Vector3.forward * 0.15f),
		                   	out hit, 100, layerMask_VehiclePlayer)
		                   	&&  val > hit.distance){
			val = hit.distance;
			forwardPosition = hit.transform.position;
			forwardTag = hit.transform.tag;
		}
		
		return val;
	}
	
	/// <summary>
	/// Side-ray origins in local space, set in Start from the collider size: front, middle and rear
	/// points on each side, one unit up.
	/// </summary>
	Vector3 rayLF = Vector3.zero;
	Vector3 rayLM = Vector3.zero;
	Vector3 rayLR = Vector3.zero;
	Vector3 rayRF = Vector3.zero;
	Vector3 rayRM = Vector3.zero;
	Vector3 rayRR = Vector3.zero;

	/// <summary>
	/// Returns a lateral push for posX: +1 moves the target toward +x, -1 toward -x, and 0 leaves
	/// it. Side rays mark a side blocked when anything, barriers included, lies closer than one car
	/// width. Two forward probes offset three half-widths left and right measure how clear the
	/// neighbouring lanes are.
	/// </summary>
	float checkForSides(){
		RaycastHit hit;
		
		bool canGoLeft = true;
		bool canGoRight = true;
		
		float returnValue = 0;
		
		float leftDist = 999;
		float rightDist = 999;
		
		float overTurnCheckDist = 20;
		
		// Side rays run along world -x or +x for up to 20 units; only the nearest hit per side is
		// kept.
		if (Physics.Raycast(transform.position + transform.TransformDirection(rayLF), Vector3.left*0.2f, out hit, overTurnCheckDist, layerMask_VehiclePlayerSideBarrier)){
			if (hit.distance < leftDist){
				leftDist = hit.distance;
			}
		}
		
		if (Physics.Raycast(transform.position + transform.TransformDirection(rayLM), Vector3.left*0.2f, out hit, overTurnCheckDist, layerMask_VehiclePlayerSideBarrier)){
			if (hit.distance < leftDist){
				leftDist = hit.distance;
			}
		}
		
		if (Physics.Raycast(transform.position + transform.TransformDirection(rayLR), Vector3.left*0.2f, out hit, overTurnCheckDist, layerMask_VehiclePlayerSideBarrier)){
			if (hit.distance < leftDist){
				leftDist = hit.distance;
			}
		}
		
		if (Physics.Raycast(transform.position + transform.TransformDirection(rayRF), Vector3.right*0.2f, out hit, overTurnCheckDist, layerMask_VehiclePlayerSideBarrier)){
			if (hit.distance < rightDist){
				rightDist = hit.distance;
			}
		}
		
		if (Physics.Raycast(transform.position + transform.TransformDirection(rayRM), Vector3.right*0.2f, out hit, overTurnCheckDist, layerMask_VehiclePlayerSideBarrier)){
			if (hit.distance < rightDist){
				rightDist = hit.distance;
			}
		}
		
		if (Physics.Raycast(transform.position + transform.TransformDirection(rayRR), Vector3.right*0.2f, out hit, overTurnCheckDist, layerMask_VehiclePlayerSideBarrier)){
			if (hit.distance < rightDist){
				rightDist = hit.distance;
			}
		}

		// A gap narrower than the car's full width blocks that side; with halfSizeX 1, any gap
		// under 2 blocks.
		if (leftDist < halfSizeX*2){
			canGoLeft = false;
		}
		
		if (rightDist < halfSizeX*2){
			canGoRight = false;
		}

		float dLeft = 999;
		float dRight = 999;
		
		// Lane probes start at routeObj but are offset and aimed with this car's transform, reach
		// 50 units and ignore side barriers; 999 means the lane is clear.
		if (Physics.Raycast(routeObj.position + Vector3.up
		                   + transform.TransformDirection(Vector3.right * (halfSizeX * 3)), 
		                   	transform.TransformDirection(Vector3.forward * 0.15f),
		                   out hit, 50f, layerMask_VehiclePlayer)){
			dRight = hit.distance;
		}

		if (Physics.Raycast(routeObj.position + Vector3.up
		                    - transform.TransformDirection(Vector3.right * (halfSizeX * 3)), 
		                    transform.TransformDirection(Vector3.forward * 0.15f),
		                   out hit, 50f, layerMask_VehiclePlayer)
		                   ){
			dLeft = hit.distance;
		}
		
		// Negative when the player is to this car's left in local space.
		float playerSide = transform.InverseTransformPoint(PlayerCarControl.currentPos).x;
		
		// With something within 40 ahead, the car moves toward the clearer neighbouring lane; the
		// blocked-side flags are not consulted in this first comparison.
		if (forwardDist < 40){
			if (dLeft < dRight){
				returnValue += 1;
			} else if (dLeft > dRight){
				returnValue += -1;
			} else {
				// On a tie, for example both lanes clear at 999: an obstacle on the right (side ≥
				// 0) needs canGoRight and then gives -1, or +1 when the player is within 15,
				// behind, and on the left. The left case mirrors this.
				float side = transform.InverseTransformPoint(forwardPosition).x;
				
				if (side >= 0){
					if (canGoRight){
						if (
							PlayerCarControl.currentPos.z < transform.position.z
				   	 	 && Vector3.Distance(PlayerCarControl.currentPos, transform.position) < 15
				   	 	 && playerSide < 0
				   	 	){
				   	 		returnValue += 1;
						} else {
							returnValue += -1;
						}
					}
				} else {
					if (canGoLeft){
						if (
							PlayerCarControl.currentPos.z < transform.position.z
				   	 	 && Vector3.Distance(PlayerCarControl.currentPos, transform.position) < 15
				   	 	 && playerSide > 0
				   	 	){
				   	 		returnValue += -1;
						} else {
							returnValue += 1;
						}
					}
				}
			}
		} else {
			// Road ahead clear: slowdown is allowed only when the player is within 0.1 of this
			// car's centreline. If both sides and lanes are open, a car more than 5 ahead of the
			// player above speed 90 drifts toward the player's side.
			if (Mathf.Abs(playerSide) <= 0.1f){
				isCanSlowdown = true;
			} else {
				isCanSlowdown = false;
			}
			
			if (canGoLeft && canGoRight
			 && dLeft > 25
			 && dRight > 25){
				if ((transform.position.z > PlayerCarControl.currentPos.z+5) && currentSpeed > 90){
					if (playerSide < 0){
						returnValue += -1;
						
					} else {
						returnValue += 1;
					}
				}
			}
		}
		
		return returnValue;
	}
	
	/// <summary>
	/// posX is the target lateral slot within ±3, currentPosX its smoothed value, and roadCenterX
	/// the midpoint between the walls found by followTheRoad.
	/// </summary>
	float posX;
	float currentPosX;
	float roadCenterX;
	
	/// <summary>
	/// isControlledFollowPlayer latches once a car ahead of a slow player has nearly stopped,
	/// switching it from road following to followThePlayer; isFollowPlayerByBack makes that
	/// approach run in reverse.
	/// </summary>
	bool isControlledFollowPlayer;
	bool isFollowPlayerByBack;
	
	/// <summary>
	/// Set for police2 cars in Start; driveControl clears isInIdleMode once the car's z drops below
	/// the player's z + 10.
	/// </summary>
	bool isPassive;
	bool isInIdleMode;
	
	bool isNearToSidebar;
	
	void AIControl () {
		
		// Layer collision ignoring is global, so whichever car runs this last in a frame sets
		// police-versus-traffic collisions for every car on the police layer. The Get check avoids
		// repeating the call each frame.
		if (trans.position.z <= CameraControl.currentZPos){
			if (!Physics.GetIgnoreLayerCollision(policeLayer, vehicleLayer)){
				Physics.IgnoreLayerCollision(policeLayer, vehicleLayer, true);
				Physics.IgnoreLayerCollision(policeLayer, bigVehicleLayer, true);
			}
		} else {
			if (Physics.GetIgnoreLayerCollision(policeLayer, vehicleLayer)){
				Physics.IgnoreLayerCollision(policeLayer, vehicleLayer, false);
				Physics.IgnoreLayerCollision(policeLayer, bigVehicleLayer, false);
			}
		}
		
		// A passive car that has left idle mode eases its top speed toward 1.15 times the
		// player's, closing 3 × deltaTime of the gap per frame.
		if (isPassive && !isInIdleMode && maxVerticalSpeed < (PlayerCarControl.maxVerticalSpeed * 1.15f - 0.1f)){
			maxVerticalSpeed = Mathf.Lerp(maxVerticalSpeed, PlayerCarControl.maxVerticalSpeed * 1.15f, 3 * Time.deltaTime);
		}
		
		if (!isDeath && GameStates.CURRENT_GAME_STATE == GameStates.INGAME ){
			
			// Forward raycasts run every third frame; forwardDist holds its value between them.
			if (Time.frameCount % 3 == 0)
				forwardDist = checkForForward();

			driveControl();
			
			// When the player is below speed 30 and level with or behind this car, the car follows
			// the road until it nearly stops, then latches into followThePlayer with the rear
			// wheels at ±20 torque, braking at 500 above speed 30.
			if (PlayerCarControl.currentSpeed < 30){
				if (PlayerCarControl.currentZPos <= trans.position.z){
					if (!isControlledFollowPlayer){
						float playerSide = Mathf.Abs(trans.InverseTransformPoint(PlayerCarControl.currentPos).x);
						
						// The approach runs in reverse unless the player is more than 7 to the
						// side and more than 20 behind.
						if (playerSide > 7f && (trans.position.z - PlayerCarControl.currentZPos) > 20 ){
							isFollowPlayerByBack = false;
				 		} else {
							isFollowPlayerByBack = true;
						}
						
						followTheRoad();
						
						if (currentSpeed < 5){
							isControlledFollowPlayer = true;
						}
					} else {
				 		followThePlayer();
						
						rlWheelCollider.brakeTorque = 0;
						rrWheelCollider.brakeTorque = 0;
						
						if (currentSpeed > 30){
							rlWheelCollider.brakeTorque = 500;
							rrWheelCollider.brakeTorque = 500;
						}
						
						rlWheelCollider.motorTorque = isFollowPlayerByBack ? -20 : 20;
						rrWheelCollider.motorTorque = isFollowPlayerByBack ? -20 : 20;
			 		}
				} else {
					followTheRoad();
			 		isControlledFollowPlayer = false;
				}
			} else {
				followTheRoad();
				isControlledFollowPlayer = false;
			}
		
		} else {
			// Dead or out of game: the rear wheels lose drive and brake at 250.
			rlWheelCollider.motorTorque = 0;
			rrWheelCollider.motorTorque = 0;
			
			rlWheelCollider.brakeTorque = 250;
			rrWheelCollider.brakeTorque = 250;
			
			if (isDeath){
				
				// A dead car moves its lateral slot to the sign opposite the player's local x at
				// 50 per second, up to ±3, and keeps steering along the road.
				float playerSide = trans.InverseTransformPoint(PlayerCarControl.currentPos).x;
				
				if (playerSide < 0){
					posX += 50 * Time.deltaTime;
				} else {
					posX -= 50 * Time.deltaTime;
				}
				
				if (Mathf.Abs(posX) > 3){
					posX = 3*Mathf.Sign(posX);
				}
				
				followTheRoad();
			}
			
			// Only police2 cars are destroyed here, once they are 20 behind the camera while not
			// driving.
			if ((trans.position.z < CameraControl.currentZPos - 20) &&
			    (gameObject.layer == LayerMask.NameToLayer("police2"))
			    ){
				DestroyObject(gameObject);
			}
		}
	}
	
	/// <summary>
	/// Steers by the sine of the bearing to the player's ground position: a player straight to the
	/// side gives ±maxSteeringAngle, straight ahead gives 0. The sign is flipped for the reverse
	/// approach.
	/// </summary>
	void followThePlayer () {
		Vector3 playerPos = trans.InverseTransformPoint(new Vector3(PlayerCarControl.currentPos.x, trans.position.y, PlayerCarControl.currentPos.z));
		
		steeringAngle = maxSteeringAngle * (playerPos.x / playerPos.magnitude);
  		
  		if (isFollowPlayerByBack){
  			steeringAngle *= -1;
  		}
  		
  		setSteeringAngle();
  	}
  	
	/// <summary>
	/// Finds the road centre by casting from 10 up and 5 ahead toward world +x and -x, with no mask
	/// or range limit. It then steers toward the centre plus currentPosX × 2.7 half-widths, so
	/// halfSizeX 1 with posX 3 targets 8.1 right of centre. Nothing is steered if either cast
	/// misses.
	/// </summary>
	void followTheRoad () {
		
		RaycastHit hit;
		
		float maxDistToCheckTurn = 15;
		float minDist = Mathf.Min(maxDistToCheckTurn, forwardDist);
		
		// Smoothing speeds up near obstacles: the rate is 10 × (1 - dist/15) with a floor of 1, so
		// an obstacle at 3 gives 8 per second and anything past 13.5 gives 1.
		currentPosX = Mathf.Lerp(currentPosX, posX, Mathf.Max(1, 10 * (1-minDist/maxDistToCheckTurn)) * Time.deltaTime);

		if (Physics.Raycast(trans.position + Vector3.up * 10 + Vector3.forward * 5, Vector3.right, out hit)) {
			float targetPosX_R = hit.point.x - trans.position.x;
			
			// Flags a right wall closer than 5 or farther than 15.
			if (targetPosX_R > 15 || targetPosX_R < 5){
				isNearToSidebar = true;
			} else {
				isNearToSidebar = false;
			}
			
			Vector3 rightHitPos = hit.point;
			
			if (Physics.Raycast(trans.position + Vector3.up * 10 + Vector3.forward * 5, Vector3.left, out hit)){
				Vector3 leftHitPos = hit.point;
			
				roadCenterX = (rightHitPos.x + leftHitPos.x) / 2f;
               	
              	// The target uses the left hit's z, about 5 ahead, so the angle is measured to a
              	// point just in front of the car.
              	Vector3 t = trans.InverseTransformPoint(
              		new Vector3(roadCenterX +
              								currentPosX * (halfSizeX * 2.7f),
										trans.position.y,
										hit.point.z)
										);
              	
 				steeringAngle = maxSteeringAngle * (t.x / t.magnitude);
 				setSteeringAngle();
			}
		}
	}

	/// <summary>
	/// Seconds spent airborne or far behind the player; Update marks the car dead past 5.
	/// </summary>
	float dieTimeout;

	/// <summary>
	/// Sets rear-wheel torque and the brake lights, then moves posX from the side check. dif =
	/// maxVerticalSpeed/350 scales the distance thresholds: with a top speed of 115, dif ≈ 0.33, so
	/// the car accelerates only with more than about 9.9 clear ahead and brakes for obstacles under
	/// about 6.6.
	/// </summary>
	void driveControl(){
		float dif = maxVerticalSpeed/350;
		
		float maxDistToCheckSpeed = 30;
		float minDist = Mathf.Min(forwardDist, maxDistToCheckSpeed);
		
		float maxDistToGo = 25;
		// dist is how far the car trails its goal point torqueDist ahead of the player, capped at
		// 25 and floored at 0.01, so throttle fades as the car nears the goal. For example, level
		// with the player dist is 15, giving 512 × 0.6 × (1 - speed/max), about 154 at half top
		// speed.
		float dist = Mathf.Min(PlayerCarControl.currentZPos + torqueDist - trans.position.z, maxDistToGo);
		
		if (dist <= 0){
			dist = 0.01f;
		}

		bool isForceBrake = false;
		
		// Full brake when 40 or more past the goal, or 10 past it while the player brakes; idle
		// cars are exempt.
		if ((trans.position.z - (PlayerCarControl.currentZPos + torqueDist)) >= 40 && !isInIdleMode){
			isForceBrake = true;

		} else if (trans.position.z - (PlayerCarControl.currentZPos + torqueDist) >= 10 && PlayerCarControl.isBreak && !isInIdleMode){
			isForceBrake = true;
		} else {
			if (trans.position.z < PlayerCarControl.currentZPos + 10){
				isInIdleMode = false;
			}
		}
		
		// Accelerate if at or behind the camera with no player directly ahead, or if the road is
		// clear, no slowdown is active, speed is below the cap and no forced brake applies.
		if ((trans.position.z <= CameraControl.currentZPos && !forwardTag.Equals("Player")) 
		 || ((forwardDist > 30 * dif) && !isSlowdown && (currentSpeed < maxVerticalSpeed) && !isForceBrake)){
		 
			rlWheelCollider.brakeTorque = 0;
			rrWheelCollider.brakeTorque = 0;
			
			// Idle cars use a flat 200 torque whatever their distance to the player.
			if (isInIdleMode){
				rlWheelCollider.motorTorque = 200;
				rrWheelCollider.motorTorque = rlWheelCollider.motorTorque;
			} else {
				rlWheelCollider.motorTorque	= motorTorque * (dist / maxDistToGo)  * (1 - (currentSpeed / maxVerticalSpeed));
				rrWheelCollider.motorTorque = rlWheelCollider.motorTorque;
			}
			
			isVerticalMove = true;
			isBrake = false;
			
			if (backLights.activeSelf){
				backLights.SetActive(false);
			}
		} else {
			isVerticalMove = false;
			rlWheelCollider.motorTorque = 0;
			rrWheelCollider.motorTorque = 0;
			
			// Obstacle braking takes priority over slowdown, and slowdown over forced braking.
			if (forwardDist < 20 * dif || isForceBrake || isSlowdown){
				if (forwardDist < 20 * dif){
					// The brake grows as the obstacle nears. At forwardDist 10: 1000 × (1 − 10/30) ≈ 667;
					// at 0 it is the full 1000.
					rlWheelCollider.brakeTorque = brakeTorque * (1 - (minDist / maxDistToCheckSpeed));
					rrWheelCollider.brakeTorque = rlWheelCollider.brakeTorque;
				} else if (isSlowdown){
					rlWheelCollider.brakeTorque = brakeTorque * 0.15f;
					rrWheelCollider.brakeTorque = rlWheelCollider.brakeTorque;
				} else if (isForceBrake){
					rlWheelCollider.brakeTorque = brakeTorque;
					rrWheelCollider.brakeTorque = rlWheelCollider.brakeTorque;
				} else {
					rlWheelCollider.brakeTorque = brakeTorque * 0.5f;
					rrWheelCollider.brakeTorque = rlWheelCollider.brakeTorque;
				}
				
				isBrake = true;
				
				if (!backLights.activeSelf){
					backLights.SetActive(true);
				}
			} else {
				rlWheelCollider.brakeTorque = 0;
				rrWheelCollider.brakeTorque = 0;
				isBrake = false;
				
				if (backLights.activeSelf){
					backLights.SetActive(false);
				}
			}
		}
		
		// The sideways step shrinks when the road ahead is open. forwardDist ≤ 100 gives 1, 200 gives
		// 0.5, and 400 or more gives the floor of 0.25.
		float factor = Mathf.Max(0.25f, Mathf.Min(1, 100/forwardDist));
		
		// The lateral update runs every other frame; a +1 result with factor 1 and dif 0.33 at 60
		// fps moves posX by about 0.11.
		if (Time.frameCount % 2 == 0)
			posX += checkForSides() * (20 * factor) * Time.deltaTime * dif;
		
		if (Mathf.Abs(posX) > 3){
			posX = 3*Mathf.Sign(posX);
		}

		CloseThePlayer();
	}
	
	/// <summary>
	/// isSlowdown turns on when the car is ahead of the player above speed 50 with isCanSlowdown
	/// set. It stays on until the car drops to 50 or falls behind, even if isCanSlowdown clears.
	/// </summary>
	void CloseThePlayer () {
		float playerDist = trans.position.z - PlayerCarControl.currentZPos;
		
		if (playerDist > 0 && currentSpeed > 50){
			
			if (isCanSlowdown){
				isSlowdown = true;
			}

		} else {
			isSlowdown = false;
		}
	}
	
	/// <summary>
	/// Clamps steeringAngle to a limit that falls from maxSteeringAngle at rest to minSteeringAngle
	/// at speed 300, then yaws the transform by that many degrees per call. At speed 150 the limit
	/// is 10 + (0.25 - 10) × 0.5 = 5.125. It also refreshes speedFactor, which the effects read.
	/// </summary>
	void setSteeringAngle () {
		if (steeringAngle != 0){
			rigidbody.angularVelocity = new Vector3(rigidbody.angularVelocity.x,
													rigidbody.angularVelocity.y,
													0);
		}
		
		speedFactor = Mathf.Min(1, currentSpeed / maxVerticalSpeed);
		
		float currentSpeedFactor = Mathf.Min(1, currentSpeed / 300);
		
		limitAngle = Mathf.Lerp(maxSteeringAngle, minSteeringAngle, currentSpeedFactor);
		
		steeringAngle = Mathf.Max(-limitAngle, Mathf.Min(limitAngle, steeringAngle));
		
		steeringAngleFactor = Mathf.Abs(steeringAngle) / limitAngle;
			
		// Below 5 units per second of rigidbody speed the car does not turn, though
		// steeringAngleFactor still reflects the clamped value.
		if (rigidbody.velocity.magnitude < 5f){
			steeringAngle = 0;
		}
		
		trans.Rotate(0, steeringAngle, 0);
	}
	
	int groundHitIndex = 0;
	
	/// <summary>
	/// Polls one wheel per call in FL, FR, RL, RR order. The shadow hides only when both front
	/// wheels are off the ground.
	/// </summary>
	void checkGroundHit(){
		
		switch (groundHitIndex){
			case 0:
				WheelHit hit;
				FL_ground = flWheelCollider.GetGroundHit(out hit);
				break;
			case 1:
				FR_ground = frWheelCollider.GetGroundHit(out hit);
				break;
			case 2:
				RL_ground = rlWheelCollider.GetGroundHit(out hit);
				break;
			case 3:
				RR_ground = rrWheelCollider.GetGroundHit(out hit);
				break;
		}
		
		if (++groundHitIndex > 3) {
			groundHitIndex = 0;
		}
		
		if (!FL_ground && !FR_ground){
			shadow.renderer.enabled = false;
		} else {
			shadow.renderer.enabled = true;
		}
    }
	
	GameObject carExplosionEffect;

	/// <summary>
	/// Any hit with a vehicle, Player, bigVehicle or police tag restarts the 0.25 s stabilising
	/// window. While alive, non-player hits count: the first spawns a small explosion, the second
	/// kills the car, sets PlayerCarControl.isPoliceDeath and spawns the large one. Player hits
	/// never count but spawn the large explosion once, since carExplosionEffect is checked first.
	/// </summary>
	void OnCollisionEnter(Collision collision) {  	
  		if (collision.transform.tag.Equals("vehicle") 
  		 || collision.transform.tag.Equals("Player")
  		 || collision.transform.tag.Equals("bigVehicle")
  		 || collision.transform.tag.Equals("police")
  		 ){
  		 	isPreventVelocity = true;
  		 	preventVelocityTimeout = 0f;
  			
  			if (!isDeath){
				if (!collision.transform.tag.Equals("Player")){
					if ((crashCount += 1) >= 2){
						PlayerCarControl.isPoliceDeath = true;
						isDeath = true;

						// Only cars on the police layer ask the camera to handle the kill; police2
						// cars do not.
						if (gameObject.layer == LayerMask.NameToLayer("police")){
							CameraControl.isNeedToKillPolice = true;
						}
						
						if (!carExplosionEffect){
							// Placed at the first contact point, one unit above the car, and
							// parented so it moves with the car.
							carExplosionEffect = (GameObject)Instantiate(carExplosionEffectPrefab,
																				 new Vector3(collision.contacts[0].point.x, trans.position.y+1, collision.contacts[0].point.z),
																				 Quaternion.Euler(trans.eulerAngles));
							carExplosionEffect.transform.parent = trans;
							
							if (GameData.IsSound){
								crashSound.Play();
							}
						}
					} else {
						GameObject smallExplosion = (GameObject)Instantiate(smallExplosionEffectPrefab, new Vector3(collision.contacts[0].point.x, trans.position.y+1, collision.contacts[0].point.z), Quaternion.Euler(trans.eulerAngles));
						smallExplosion.transform.parent = trans;
						
						if (GameData.IsSound){
							smallCrashSound.Play();
						}
					}
				} else {
					if (!carExplosionEffect){
						carExplosionEffect = (GameObject)Instantiate(carExplosionEffectPrefab,
																				new Vector3(collision.contacts[0].point.x, trans.position.y+1, collision.contacts[0].point.z),
																				Quaternion.Euler(trans.eulerAngles));
						carExplosionEffect.transform.parent = trans;
						
						if (GameData.IsSound){
							crashSound.Play();
						}
					}
				}
  			}
		}
  	}

	/// <summary>
	/// Starts true, so the stabilising in FixedUpdate also runs for the first 0.25 s after spawn.
	/// </summary>
	bool isPreventVelocity = true;
	float preventVelocityTimeout;
	
	/// <summary>
	/// Adds a new AudioSource to this object on each call; Awake uses it twice.
	/// </summary>
	AudioSource addAudio (AudioClip clip, bool loop, bool playAwake, float vol) {
		AudioSource newAudio  = gameObject.AddComponent<AudioSource>();
		newAudio.clip = clip;
		newAudio.loop = loop;
		newAudio.playOnAwake = playAwake;
		newAudio.volume = vol;
		return newAudio;
	}
}
