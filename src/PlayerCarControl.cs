/*
 * Drives the player's car in a Unity scene. Keyboard, touch, swipe or tilt input becomes a
 * steering angle plus throttle and brake flags. Those flags then set wheel-collider torques, body
 * lean, wheel spin, smoke or water particles, skid marks, stop lights and engine pitch.
 * FixedUpdate reads input through touchInputControl and setSteeringAngle; setSteeringAngle clamps
 * the angle by speed, yaws the car, raycasts to the right-hand barrier and calls
 * positionCorrection. Update reads isVerticalMove, isBreak and steeringAngle each frame, while
 * collision and trigger callbacks raise game over, spawn effects and score text and arm the timed
 * position correction. Speed, position, steering and wrong-way flags are public static, so one
 * shared value exists per game.
 */
using UnityEngine;

public class PlayerCarControl : MonoBehaviour
{

	/// <summary>
	/// Selects the car definition and body texture loaded in Start.
	/// </summary>
	public int carIndex;
	public PlayerCarDef playerCarDef;
	
	public GameObject flyingScoreTextPrefab;
	
	public GameObject skidMarkLeft;
	public GameObject skidMarkRight;
	public GameObject nitro; //Nitro effect
	
	public Material bodyColorMat;
	public Material wheelMat;
	
	public Material stopLightMat;
	
	public GameObject sparkEffectPrefab;
	public GameObject carExplosionEffectPrefab;
	public GameObject smallExplosionEffectPrefab;
	/// <summary>
	/// Holds at most one live spark instance; generateSparkEffect only spawns while it is null, and
	/// OnCollisionExit destroys it.
	/// </summary>
	private GameObject sparkEffect;
	
	public Transform carBody;
	public Transform shadow;
	public Transform frWheel;
	public Transform flWeel;
	public Transform rrWheel;
	public Transform rlWheel;
	
	public WheelCollider frWheelCollider;
	public WheelCollider flWheelCollider;
	public WheelCollider rrWheelCollider;
	public WheelCollider rlWheelCollider;
	
	public float motorTorque = 10f;
	public float breakTorque = 60f;
	/// <summary>
	/// Ramped toward motorTorque at rate 1 per second while accelerating and back toward zero
	/// otherwise, so throttle builds gradually; the rear colliders receive this value, not
	/// motorTorque directly.
	/// </summary>
	private float currentMotorTorque = 10f;
	private Transform trans;
	
	//Steering Angle Limitation
	public float maxSteeringAngle = 10f;
	public float minSteeringAngle = 0.25f;
	/// <summary>
	/// Speed-dependent steering cap recomputed by setSteeringAngle: maxSteeringAngle at standstill,
	/// falling linearly to minSteeringAngle at speed 300.
	/// </summary>
	private float limitAngle;
	/// <summary>
	/// Magnitude of steeringAngle as a fraction of limitAngle, 0 to 1, used by waterControl to skew
	/// the spray.
	/// </summary>
	private float steeringAngleFactor;
	
	/// <summary>
	/// Visual roll of the car body in degrees; Update eases it toward three times cBodyTargetZRot
	/// and clamps it to ±8.
	/// </summary>
	private float cBodyZRot;
	private float cBodyTargetZRot;
	
	public float idleSoundPitch = 0.65f; //Sound
	
	/// <summary>
	/// Top speed from the car definition, set in Start; being static, one value is shared by every
	/// script that reads it.
	/// </summary>
	public static float maxVerticalSpeed = 50f;
	/// <summary>
	/// Current steering angle in degrees, negative to the left. The input code writes it,
	/// setSteeringAngle clamps it, and Update reads it for wheel yaw, skid marks and smoke.
	/// </summary>
	public static float steeringAngle = 0f; 
	
	public Light leftStopLight;
	public Light rightStopLight;

	public ParticleSystem LF_smoke;
	public ParticleSystem RF_smoke;
	public ParticleSystem RL_smoke;
	public ParticleSystem RR_smoke;
	
	public ParticleSystem FL_water;
	public ParticleSystem FR_water;
	public ParticleSystem RL_water;
	public ParticleSystem RR_water;
	
	/// <summary>
	/// True while braking; also drives stop lights, body pitch and brake smoke. Start resets it
	/// because static values survive a scene reload.
	/// </summary>
	public static bool isBreak = false;
	/// <summary>
	/// Latched true by the first K, WASD or arrow key press; nothing in this class clears it, so
	/// touch input is ignored from then on.
	/// </summary>
	private bool isKeyboard = false;
	private bool isVerticalMove = false;
	public static float currentZPos = 0f;
	public static float currentSpeed = 0f;
	
	//X Axis Rotation and Y Axis Position Control
	private float targetXAngle = 0f;
	private float currentXAngle = 0f;
	private float targetYPos = 0f;
	private float currentYPos = 0f;
	/// <summary>
	/// Current speed divided by maxVerticalSpeed, capped at 1; recomputed in setSteeringAngle and
	/// used to scale body pitch, smoke and water effects.
	/// </summary>
	private float speedFactor = 0;
	/// <summary>
	/// Rest height of the car body, so braking lift and roll lift are applied as offsets from it.
	/// </summary>
	private float initCarBodyY;

	/// <summary>
	/// Set by the barrier raycast in setSteeringAngle when the right-hand barrier is more than 10
	/// units away; IsInWrongWay is set only in TWO_WAY mode.
	/// </summary>
	public static bool IsInWrongWay = false;
	public static bool IsInLeftSide = false;
	
	//Acceleration control for tilt steer mode
	public static float currentXAcce = 0f;
	private float newAcce = 0f;
	private float maxAcce = 0f;
	
	//Warning : this value is very sensitive on hardware platform.
	private float kFilteringFactor = 0.1f;
	
	/// <summary>
	/// Filtered tilt value from the previous 0.05 s sample; diffAcce is the change between samples
	/// and gates the barrier alignment in setSteeringAngle.
	/// </summary>
	private float oldAcce = 0;
	private float acceTimeCount = 0f;
	private float diffAcce = 0f;
	private float currentXAcceUnfiltered = 0f;

	private bool isResetMaxAcce = true;

	/// <summary>
	/// Distance and normal of the last barrier hit by the rightward raycast, kept for the
	/// realignment in positionCorrection.
	/// </summary>
	private float currentLeftBarrierDistance = 0f;
	private Vector3 currentNormalOfSideBarrier = Vector3.zero;
	public AudioClip crashClip, motorClip, brakeClip, comboClip, smallCrashClip, sparkClip;
	private AudioSource crashSound, motorSound, brakeSound, comboSound, smallCrashSound, sparkSound;
	/// <summary>
	/// Armed by any collision with a vehicle, a police car or a barrier; positionCorrection acts
	/// once its timer expires and then disarms it.
	/// </summary>
	private bool isNeedPosCorrection;
	private float positionCorrectionTimeCount;
	/// <summary>
	/// Set when steering input is released after steering, so later setSteeringAngle calls turn the
	/// car back parallel to the barrier in TOUCH mode; needfixPosForTouch records that steering
	/// happened.
	/// </summary>
	private bool fixPosForTouch;
	private bool needfixPosForTouch;
	
	//Steering speed
	private float steeringTouchSpeed;
	private float steeringAcceSpeed;
	private float steeringSwipeSpeed;
	
	//Wheel ground test
	private bool FL_ground;
	private bool FR_ground;
	private bool RL_ground;
	private bool RR_ground;
	
	/// <summary>
	/// While isPreventVelocity is true, FixedUpdate holds the car level and blocks input. It starts
	/// true, is re-armed by police hits and fatal vehicle hits, and lasts 0.25 s.
	/// </summary>
	private float preventVelocityTimeout;
	private bool isPreventVelocity = true;

	/// <summary>
	/// Velocity magnitude sampled in Update before physics runs; OnCollisionEnter compares it with
	/// the post-impact velocity to judge how hard a hit was.
	/// </summary>
	private float currentVelocityMagnitude = 0f;
	/// <summary>
	/// Furthest z reached, used to limit reversing to 30 units behind it.
	/// </summary>
	private float lastForwardPosZ = 0f;
	
	/**
	 * Engine sound control 
	 * Need to simulate an engine state 
	 */
	private float[] gearRatio = { 42f, 110f, 150f, 190f, 260f };
	
	/// <summary>
	/// Set from outside this class to request the police-eliminated feedback; Update consumes it on
	/// the next frame.
	/// </summary>
	public static bool isPoliceDeath = false;
	public static Vector3 currentPos = Vector3.zero;
	
	/// <summary>
	/// Creates the six AudioSource components in Awake, before any Start runs, so they exist when
	/// Update first plays or stops them; volumes scale with GameData.SoundLevel, and only the motor
	/// and brake clips loop.
	/// </summary>
	private void Awake() {

		motorSound = addAudio (motorClip, true, false, 0.25f * GameData.SoundLevel);
		crashSound = addAudio (crashClip, false, false, 0.5f * GameData.SoundLevel);
		smallCrashSound = addAudio (smallCrashClip, false, false, 0.15f * GameData.SoundLevel);
		brakeSound = addAudio (brakeClip, true, false, 0.15f * GameData.SoundLevel);
		comboSound = addAudio (comboClip, false,false, 0.2f * GameData.SoundLevel);
		sparkSound = addAudio (sparkClip, false, false, 0.25f * GameData.SoundLevel);
	}

	// Use this for initialization
	private void Start ()
	{
		isBreak = false;
		// Stats come from the car definition; each derived value below is a GameData constant
		// times a base stat plus its upgrade.
		playerCarDef = new PlayerCarDef (carIndex);
	
		maxVerticalSpeed = GameData.ACCE_SPEED * (playerCarDef.speed + playerCarDef.acceUpgrade);
		
		//Use the maxVerticalSpeed from the car definition 
		motorTorque = maxVerticalSpeed * 0.2f;
		
		breakTorque = GameData.BRAKE_SPEED * (playerCarDef.brake + playerCarDef.wheelbrakeUpgrade);

		// Each input mode has its own steering rate, all scaled by the car's maneuver stat plus
		// its upgrade.
		steeringSwipeSpeed = GameData.STEERING_SWIPE_SPEED * (playerCarDef.maneuver + playerCarDef.maneuverUpgrade);
		steeringTouchSpeed = GameData.STEERING_TOUCH_SPEED * (playerCarDef.maneuver + playerCarDef.maneuverUpgrade);
		steeringAcceSpeed = GameData.STEERING_ACCE_SPEED * (playerCarDef.maneuver + playerCarDef.maneuverUpgrade);

		
		PlayerCarDef.LoadCarBodyTexture (carIndex, playerCarDef.bodyColorIndex, bodyColorMat);
		PlayerCarDef.LoadWheelTexture (playerCarDef.wheelIndex, wheelMat, false);
		
		trans = transform;
		// Lowers the centre of mass by 0.9 units, which makes the car resist rolling in hard
		// turns.
		rigidbody.centerOfMass += new Vector3 (0, -0.9f, 0);
		initCarBodyY = carBody.localPosition.y;
		// Runs once with zero velocity, so the angle stays 0, but limitAngle, speedFactor and the
		// barrier flags get initial values.
		setSteeringAngle ();

		skidMarkLeft.SetActive (false);
		skidMarkRight.SetActive (false);
		
		//Gear Ratio
		gearRatio [0] = maxVerticalSpeed / 5f;
		// Gear tops are multiples of a fifth of top speed and replace the defaults: for
		// maxVerticalSpeed 200 the gears end at 40, 80, 120, 160 and 220, so the last gear runs
		// past top speed.
		gearRatio [1] = gearRatio [0] * 2f;
		gearRatio [2] = gearRatio [0] * 3f;
		gearRatio [3] = gearRatio [0] * 4f;
		gearRatio [4] = gearRatio [0] * 5.5f;
	}
	
	private void Update ()
	{
		currentPos = trans.position;

		// Consumes the static request flag so the feedback shows once per request.
		if(isPoliceDeath)
		{
			isPoliceDeath = false;
			showPoliceDefeated();
		}
		
		//Sound
		engineControl();
		
		// Location 2 gets wheel spray on high graphics quality and smoke otherwise; every other
		// location gets smoke.
		if(GameData.SELECTED_LOCATION == 2){
			if(GameData.CurrentGfxQuality == GfxQuality.HIGH){
				waterControl();
			}else {
				smokeControl();
			}
		}else {
			smokeControl ();
		}
		
		checkGroundHit ();
		
		// Accelerating pitches the nose up 3 degrees at standstill, fading to 0 at top speed.
		// Braking at full speed pitches 5 degrees and raises the body 0.2 units; at half speed
		// that is 2.5 degrees and 0.1.
		if (isVerticalMove) {
			targetXAngle = -3 * (1 - speedFactor);
			targetYPos = 0;
		} else if (isBreak) {
			targetXAngle = 5 * speedFactor;
			targetYPos = 0.2f * speedFactor;
		} else {
			targetXAngle = 0;
			targetYPos = 0;
		}
		
		// Without a stop-light material the two Light components are toggled; with one, its
		// _Intensity property switches between 3 and 0.
		if (isBreak) {
			if (!stopLightMat) {
				leftStopLight.light.enabled = true;
				rightStopLight.light.enabled = true;
			} else {
				stopLightMat.SetFloat ("_Intensity", 3f);
			}
		} else {
			if (!stopLightMat) {
				leftStopLight.light.enabled = false;
				rightStopLight.light.enabled = false;
			} else {
				stopLightMat.SetFloat ("_Intensity", 0f);
			}
		}

		// All three values ease at rate 8 per second; the roll target is three times the steering
		// angle, clamped to ±8 degrees.
		currentXAngle = Mathf.Lerp (currentXAngle, targetXAngle, 8 * Time.deltaTime);
		currentYPos = Mathf.Lerp (currentYPos, targetYPos, 8 * Time.deltaTime);
		cBodyZRot = Mathf.Lerp (cBodyZRot, cBodyTargetZRot * 3, 8 * Time.deltaTime);
		cBodyZRot = Mathf.Max (-8, Mathf.Min (8, cBodyZRot));

		// Camera type 2 gets a quarter of the roll, and below speed 10 the body does not roll at
		// all.
		if (GameData.CAMERA_TYPE == 2) {
			cBodyZRot *= 0.25f;
		}
		
		if (currentSpeed < 10) {
			cBodyZRot = 0;
		}
		
		
		// Rolling also lifts the body slightly: at 8 degrees of roll the body rises 0.08 units, on
		// top of its rest height and any braking lift.
		carBody.localPosition = new Vector3 (carBody.localPosition.x, initCarBodyY + currentYPos + Mathf.Abs (cBodyZRot * 0.01f), carBody.localPosition.z);
		carBody.localEulerAngles = new Vector3 (carBody.localEulerAngles.x, carBody.localEulerAngles.y, cBodyZRot);
		carBody.localEulerAngles = new Vector3 (currentXAngle, carBody.localEulerAngles.y, carBody.localEulerAngles.z);
		
		// Degrees turned this frame from rpm: 600 rpm is 10 turns per second, or 3600 degrees per
		// second, which is 72 degrees in a 0.02 s frame. Each rear wheel copies the front wheel on
		// its side.
		float rotSpeedR = frWheelCollider.rpm / 60 * 360 * Time.deltaTime;
		float rotSpeedL = flWheelCollider.rpm / 60 * 360 * Time.deltaTime;

		frWheel.Rotate (rotSpeedR, 0, 0, Space.Self);
		flWeel.Rotate (rotSpeedL, 0, 0, Space.Self);

		rrWheel.Rotate (rotSpeedR, 0, 0, Space.Self);
		rlWheel.Rotate (rotSpeedL, 0, 0, Space.Self);	
		
		
		// Front wheel yaw is five times steeringAngle, less the wheel's current z euler angle.
		frWheel.localEulerAngles = new Vector3 (frWheel.localEulerAngles.x, steeringAngle * 5f - frWheel.localEulerAngles.z, frWheel.localEulerAngles.z);
		flWeel.localEulerAngles = new Vector3 (flWeel.localEulerAngles.x, steeringAngle * 5f - flWeel.localEulerAngles.z, flWeel.localEulerAngles.z);
	
		currentZPos = transform.position.z;
		// Speed comes from the rear-left wheel as circumference × rpm × 60 / 1000, which is km/h
		// for a radius in metres. Radius 0.4 at 1000 rpm gives 2π·0.4·1000·60/1000 ≈ 150.8,
		// rounded to 151. The value is negative when the wheel turns backwards.
		currentSpeed = Mathf.Round ((2.0f * Mathf.PI * rlWheelCollider.radius * rlWheelCollider.rpm * 60) / 1000);
		
		if (GameStates.CURRENT_GAME_STATE == GameStates.IN_GAME) {
			
			
			// Sampled here so OnCollisionEnter can compare it with the velocity after impact.
			currentVelocityMagnitude = rigidbody.velocity.magnitude;
			
			// Roll check: a local z angle between 100 and 180 degrees, for example 150, makes
			// DeltaAngle exceed 100, which ends the game and records the crash point for the
			// camera.
			if (Mathf.DeltaAngle (0, Mathf.Abs (trans.localEulerAngles.z)) > 100 && GameStates.CURRENT_GAME_STATE == GameStates.IN_GAME) {
				GameStates.CURRENT_GAME_STATE = (int)GameOverState.GAMEOVER;
				CameraControl.crashPoint = trans.position;
			}
			
			if (InGameStatics.maxSpeed < currentSpeed) {
				InGameStatics.maxSpeed = currentSpeed;
			}
			
			// Distance statistics add speed × seconds / 1000 each frame; the high-speed and
			// wrong-direction totals only count at or above GameData.HIGH_SPEED.
			InGameStatics.distance += (currentSpeed * Time.deltaTime / 1000f);
			
			if(currentSpeed >= GameData.HIGH_SPEED){
				InGameStatics.distanceInHighSpeed += (currentSpeed * Time.deltaTime / 1000f);
			}

			if(GameData.CurrentGameMode == GameMode.WRONG_WAY && currentSpeed >= GameData.HIGH_SPEED){
				InGameStatics.distanceInWrongDir += (currentSpeed * Time.deltaTime / 1000f);
			}

			//********* GAME PLAY CONTROL
			if (currentSpeed <= maxVerticalSpeed && isVerticalMove) {
				// Throttle drives only the rear wheels and releases their brakes. Past top speed
				// or without throttle, the torque eases back and the brake logic below applies.
				currentMotorTorque = Mathf.Lerp (currentMotorTorque, motorTorque, 1f * Time.deltaTime);
				rlWheelCollider.motorTorque = currentMotorTorque;
				rrWheelCollider.motorTorque = currentMotorTorque;
				rlWheelCollider.brakeTorque = 0f;
				rrWheelCollider.brakeTorque = 0f;
			} else {
				currentMotorTorque = Mathf.Lerp (currentMotorTorque, 0f, 1f * Time.deltaTime);
				rlWheelCollider.motorTorque = 0f;
				rrWheelCollider.motorTorque = 0f;
		
				// Braking with forward speed applies full brake torque; at zero or negative speed
				// the brake is released and a reverse torque of -50 may be applied instead.
				if (isBreak)
				{ 
					if (currentSpeed > 0f) {
						rlWheelCollider.brakeTorque = breakTorque;
						rrWheelCollider.brakeTorque = breakTorque;
					} else {
						rlWheelCollider.brakeTorque = 0f;
						rrWheelCollider.brakeTorque = 0f;
						// Reversing is limited. lastForwardPosZ tracks the furthest z reached, and
						// reverse torque stays on only while the car is less than 30 units behind
						// it and beyond z 30. With a furthest z of 100, the car still reverses at
						// z 80, and the torque drops to 0 at z 69. Below speed -30 no torque is
						// applied.
						if (currentSpeed > -30f) {
							if (lastForwardPosZ < trans.position.z)
								lastForwardPosZ = trans.position.z;
							if (lastForwardPosZ - trans.position.z < 30f && trans.position.z > 30f) {
								rlWheelCollider.motorTorque = -50f;
								rrWheelCollider.motorTorque = -50f;
							} else {
								rlWheelCollider.motorTorque = 0f;
								rrWheelCollider.motorTorque = 0f;
							}
							
							
						} else {
							rlWheelCollider.motorTorque = 0f;
							rrWheelCollider.motorTorque = 0f;
						}
					}


				} else {
					rlWheelCollider.brakeTorque = 0f;
					rrWheelCollider.brakeTorque = 0f;
				}
			}
			
	
			// Above speed 2, braking shows both skid marks. Otherwise a steering angle over half
			// of limitAngle shows only the mark opposite the steering direction. The brake clip
			// doubles as tyre squeal, including a wheelspin squeal when accelerating below speed
			// 40.
			if (currentSpeed > 2f) {
				if (isBreak) {
					skidMarkLeft.SetActive (true);
					skidMarkRight.SetActive (true);
					if (GameData.IsSound && !brakeSound.isPlaying)
						brakeSound.Play ();
				} else {
					if (Mathf.Abs (steeringAngle) > (limitAngle * 0.5f)) {
						if (steeringAngle < 0) {
							skidMarkLeft.SetActive (false);
							skidMarkRight.SetActive (true);	
							if (GameData.IsSound && !brakeSound.isPlaying)
								brakeSound.Play ();
						} else if (steeringAngle > 0) {
							skidMarkLeft.SetActive (true);
							skidMarkRight.SetActive (false);	
							if (GameData.IsSound && !brakeSound.isPlaying)
								brakeSound.Play ();
						}
					} else {
						skidMarkLeft.SetActive (false);
						skidMarkRight.SetActive (false);
						
						if (GameData.IsSound) {
							if (isVerticalMove && currentSpeed < 40) {
								if (!brakeSound.isPlaying)
									brakeSound.Play ();
							} else {
								if (brakeSound.isPlaying)
									brakeSound.Stop ();
							}
						}

					}
				}
			} else {
				if (brakeSound.isPlaying) brakeSound.Stop ();
			}
		}else {
			// Outside active play the volumes are re-applied from GameData.SoundLevel each frame,
			// so a level changed in a menu takes effect.
			motorSound.volume = 0.25f * GameData.SoundLevel;
			crashSound.volume = 0.5f * GameData.SoundLevel;
			smallCrashSound.volume = 0.15f * GameData.SoundLevel;
			brakeSound.volume = 0.15f * GameData.SoundLevel;
			comboSound.volume = 0.2f * GameData.SoundLevel;
			sparkSound.volume = 0.25f * GameData.SoundLevel;
			
			// In the game over state, the rear wheels are locked at double brake torque.
			if (GameStates.CURRENT_GAME_STATE == (int)GameOverState.GAMEOVER) {
				rlWheelCollider.motorTorque = 0;
				rrWheelCollider.motorTorque = 0;
				rlWheelCollider.brakeTorque = breakTorque * 2;
				rrWheelCollider.brakeTorque = breakTorque * 2;
				skidMarkLeft.SetActive (false);
				skidMarkRight.SetActive (false);
				if (GameData.IsSound && brakeSound.isPlaying)
					brakeSound.Stop ();
			}
		}
	}
	
	/// <summary>
	/// Sets wheel smoke each frame. Lifetime shrinks and emission grows with speedFactor: at 0 the
	/// lifetime is 0.5 s and the rate 30; at 1 the lifetime hits its 0.1 floor and the rate is 80.
	/// </summary>
	private void smokeControl() {
	
		if (GameStates.CURRENT_GAME_STATE == GameStates.IN_GAME) {
			LF_smoke.startLifetime = Mathf.Max (0.1f, 0.5f * (1 - speedFactor));
			RF_smoke.startLifetime = Mathf.Max (0.1f, 0.5f * (1 - speedFactor));
			RL_smoke.startLifetime = Mathf.Max (0.1f, 0.5f * (1 - speedFactor));
			RR_smoke.startLifetime = Mathf.Max (0.1f, 0.5f * (1 - speedFactor));
			
			LF_smoke.emissionRate = 30 + (50 * speedFactor);
			RF_smoke.emissionRate = 30 + (50 * speedFactor);
			RL_smoke.emissionRate = 30 + (50 * speedFactor);
			RR_smoke.emissionRate = 30 + (50 * speedFactor);
			
			// Braking above speed 20 smokes all four wheels, and accelerating below 40 smokes the
			// rear wheels. Otherwise, a steering angle over 65% of limitAngle smokes only the
			// front wheel on the side away from the turn.
			if ((isBreak && currentSpeed > 20) || (isVerticalMove && currentSpeed < 40)) {
				if (isVerticalMove) {
					RL_smoke.enableEmission = true;
					RR_smoke.enableEmission = true;	
				}
				
				if (isBreak) {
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
				
				if (Mathf.Abs (steeringAngle) > (limitAngle * 0.65f)) {
					if (steeringAngle < 0) {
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
			
			// The ground checks run last, so a wheel in the air never emits whatever was set
			// above.
			if(!FL_ground){
				LF_smoke.enableEmission = false;
			}
			
			if(!FR_ground){
				RF_smoke.enableEmission = false;
			}
			
			if(!RL_ground){
				RL_smoke.enableEmission = false;
			}
			
			if(!RR_ground){
				RR_smoke.enableEmission = false;
			}
		} else {
			LF_smoke.enableEmission = false;
			RF_smoke.enableEmission = false;
			RL_smoke.enableEmission = false;
			RR_smoke.enableEmission = false;
		}
	}
	
	/// <summary>
	/// Spray counterpart of smokeControl, emitting only during play and above speed 5.
	/// </summary>
	private void waterControl(){
		
		if(GameStates.CURRENT_GAME_STATE == GameStates.IN_GAME && currentSpeed > 5){
			FL_water.enableEmission = true;
			FR_water.enableEmission = true;
			RL_water.enableEmission = true;
			RR_water.enableEmission = true;
			
			float shiftForGhLanding = 0f;
			// Accelerating below 40 gives long-lived spray and lowers gravity by 5; otherwise the
			// lifetime rises with speedFactor above its 0.1 floor.
			if(isVerticalMove && currentSpeed < 40){
				shiftForGhLanding = -5.0f;
				FL_water.startLifetime = 0.5f;
				FR_water.startLifetime = 0.5f;
				RL_water.startLifetime = 0.5f;
				RR_water.startLifetime = 0.5f;
				
			} else {
				FL_water.startLifetime = Mathf.Max(0.1f, 0.5f * (speedFactor));
				FR_water.startLifetime = Mathf.Max(0.1f, 0.5f * (speedFactor));
				RL_water.startLifetime = Mathf.Max(0.1f, 0.5f * (speedFactor));
				RR_water.startLifetime = Mathf.Max(0.1f, 0.5f * (speedFactor));
			}
			
			// Gravity falls with speed to a floor of 4, and steering raises one side's spray and
			// lowers the other's. At speedFactor 0.5, steeringAngleFactor 0.5 and a left turn:
			// base 5, left +1, right -1, so FL 6, FR 4, RL 3 and RR 2, the rear wheels taking
			// half.
			float gravityModifier = Mathf.Max(4, 10 * (1-speedFactor));
			float g_z_val_for_left = 0;
			float g_z_val_for_right = 0;
			
			if(steeringAngle < 0){
				g_z_val_for_left = 2.0f * steeringAngleFactor;
				g_z_val_for_right = -(2.0f * steeringAngleFactor);
			}else {
				g_z_val_for_right = 2.0f * steeringAngleFactor;
				g_z_val_for_left = -(2.0f * steeringAngleFactor);
			}

			FL_water.gravityModifier = gravityModifier + g_z_val_for_left + shiftForGhLanding;
			FR_water.gravityModifier = gravityModifier + g_z_val_for_right + shiftForGhLanding;
			RL_water.gravityModifier = (gravityModifier + g_z_val_for_left + shiftForGhLanding) * 0.5f;
			RR_water.gravityModifier = (gravityModifier + g_z_val_for_right + shiftForGhLanding) * 0.5f;
			
			// As with smoke, airborne wheels emit nothing.
			if(!FL_ground){
				FL_water.enableEmission = false;
			}
			
			if(!FR_ground){
				FR_water.enableEmission = false;
			}
			
			if(!RL_ground){
				RL_water.enableEmission = false;
			}
			
			if(!RR_ground){
				RR_water.enableEmission = false;
			}
		}else {
			FL_water.enableEmission = false;
			FR_water.enableEmission = false;
			RL_water.enableEmission = false;
			RR_water.enableEmission = false;
		}
	}
	
	///To prevent a vertical 'rebounce'
	private void FixedUpdate() {
		
		// IN_GAME is active play. All player input and the post-spawn velocity lock apply only
		// there.
		if (GameStates.CURRENT_GAME_STATE == GameStates.IN_GAME) {
			// For 0.25 s after isPreventVelocity is armed, each step cancels spin, cuts upward
			// velocity and zeroes roll, and all input handling below waits.
			if (isPreventVelocity) {
				rigidbody.angularVelocity = Vector3.zero;
				if (rigidbody.velocity.y > 0f)
					rigidbody.velocity = new Vector3 (rigidbody.velocity.x, 0f, rigidbody.velocity.z);
				trans.rotation = Quaternion.Euler (trans.eulerAngles.x, trans.eulerAngles.y, 0f);
				
				preventVelocityTimeout += Time.fixedDeltaTime;
				if (preventVelocityTimeout > 0.25f)
					isPreventVelocity = false;
			}
			
			// Any of these keys switches the car to keyboard control for the rest of the session.
			if (Input.GetKey (KeyCode.K))
				isKeyboard = true;
			
			//INTERACTION - Check if VERTICAL/BREAK/STEERING is pressed
			if (Input.GetKey (KeyCode.W) || Input.GetKey (KeyCode.S) || Input.GetKey (KeyCode.A) || Input.GetKey (KeyCode.D)
				|| Input.GetKey (KeyCode.UpArrow) || Input.GetKey (KeyCode.DownArrow) || Input.GetKey (KeyCode.LeftArrow) || Input.GetKey (KeyCode.RightArrow))
				isKeyboard = true;
			
			// Keyboard steering eases toward ±maxSteeringAngle at steeringTouchSpeed per second,
			// and setSteeringAngle then clamps it to the speed limit. Releasing the keys snaps the
			// angle to 0 and, if the car had been steering, arms fixPosForTouch.
			if (isKeyboard && !isPreventVelocity) {
				if (Input.GetKey (KeyCode.A) || Input.GetKey (KeyCode.LeftArrow)) {
					steeringAngle = Mathf.Lerp (steeringAngle, -maxSteeringAngle, steeringTouchSpeed * Time.fixedDeltaTime);
					cBodyTargetZRot = steeringAngle;
					fixPosForTouch = false;
					needfixPosForTouch = true;
					setSteeringAngle ();
				} else if (Input.GetKey (KeyCode.D) || Input.GetKey (KeyCode.RightArrow)) {
					steeringAngle = Mathf.Lerp (steeringAngle, maxSteeringAngle, steeringTouchSpeed * Time.fixedDeltaTime);
					cBodyTargetZRot = steeringAngle;
					fixPosForTouch = false;
					needfixPosForTouch = true;
					setSteeringAngle ();
				} else {
					steeringAngle = 0;
					cBodyTargetZRot = 0;
					maxAcce = 0.15f;
					
					if (needfixPosForTouch) {
						fixPosForTouch = true;
						needfixPosForTouch = false;
					}
					
					setSteeringAngle ();
				}
			
				// W or Up accelerates; otherwise S or Down brakes; otherwise the car coasts.
				if (Input.GetKey (KeyCode.W) || Input.GetKey (KeyCode.UpArrow)) {
					isKeyboard = true;
					isVerticalMove = true;
					isBreak = false;
				} else {
					isVerticalMove = false;
					if (Input.GetKey (KeyCode.S) || Input.GetKey (KeyCode.DownArrow)) {
						isBreak = true;
					} else {
						isBreak = false;
					}
				}
			}
			
			if (!isKeyboard && !isPreventVelocity) {
				// Touch Mode Switch ( normal, tilt, touch )
				touchInputControl ();
			}
		}
	}
	
	/// <summary>
	/// Reads touches or tilt according to GameData.CurrentSteerMode. Only touches in the lower
	/// two-thirds of the screen count, because touch y is measured from the bottom. The SWIPE, TILT
	/// and TOUCH branches each set steeringAngle and the pedal flags and call setSteeringAngle at
	/// least once.
	/// </summary>
	private void touchInputControl() {
		bool haveTouch = false;
		bool steeringTouch = false;
		
		switch (GameData.CurrentSteerMode) {
			
	
		// A touch in the left half steers by its horizontal drag from where it began; the drag
		// passes through Gh.ScnToNormX, is scaled by steeringSwipeSpeed and is not eased.
		case SteerMode.SWIPE:
			foreach (Touch touch in Input.touches) {
				if (touch.position.y < (Screen.height / 1.5f)) {
					float touchPosX = touch.position.x;
					if (touchPosX < Screen.width * 0.5f) {
						if (touch.phase == TouchPhase.Began) {
							swipeStartPos = touch.position;
							setSteeringAngle ();
							steeringTouch = true;
						} else {
							swipeMovedPos = touch.position;
							steeringAngle = Gh.ScnToNormX (swipeMovedPos.x - swipeStartPos.x) * steeringSwipeSpeed;
							setSteeringAngle ();
							steeringTouch = true;
						}
					}
					
					// Manual: 60 to 80% of the screen width brakes, and beyond 80% accelerates.
					// Auto: anything beyond 60% brakes.
					switch (GameData.CurrentAcceMode) {
					case AcceMode.MANUEL:
						if (touchPosX > Screen.width * 0.6f && touchPosX <= Screen.width * 0.8f) {
							isVerticalMove = false;
							isBreak = true;
							haveTouch = true;
						} else if (touchPosX > Screen.width * 0.8f) {
							isVerticalMove = true;
							isBreak = false;
							haveTouch = true;
						}
						break;
					case AcceMode.AUTO:
						if (touchPosX > Screen.width * 0.6f) {
							isVerticalMove = false;
							isBreak = true;
							haveTouch = true;
						}
						break;
					}
				} else {
					steeringTouch = false;
					haveTouch = false;
				}
			}
			
			// With no steering touch the angle returns to 0. With no pedal touch, manual mode
			// accelerates and auto mode coasts.
			if (!steeringTouch) {
				steeringAngle = 0f;
				cBodyTargetZRot = 0f;
				maxAcce = 0.15f;
				
				setSteeringAngle ();
			}
			
			if (!haveTouch) {
				if (GameData.CurrentAcceMode == AcceMode.MANUEL) {
					isVerticalMove = true;
					isBreak = false;
				} else {
					isVerticalMove = false;
					isBreak = false;
				}
			}
			break;
			
		// Steering follows the raw x acceleration times steeringAcceSpeed, while newAcce keeps a
		// low-pass copy of 10% new and 90% old. A raw 0.2 from a filtered 0 gives 0.02 after one
		// step.
		case SteerMode.TILT:
			currentXAcceUnfiltered = Input.acceleration.x;
			newAcce = (currentXAcceUnfiltered * kFilteringFactor) + (newAcce * (1.0f - kFilteringFactor));
			currentXAcce = newAcce;
			
			steeringAngle = currentXAcceUnfiltered * steeringAcceSpeed;

			cBodyTargetZRot = steeringAngle;
			setSteeringAngle ();
			
			// Every 0.05 s the change in the filtered value goes into diffAcce, which
			// setSteeringAngle reads to decide on barrier alignment.
			acceTimeCount += Time.fixedDeltaTime;
			if (acceTimeCount >= 0.05f) {
				acceTimeCount = 0f;
				diffAcce = Mathf.Abs (oldAcce - newAcce);
				oldAcce = newAcce;
			}
			
			switch (GameData.CurrentAcceMode) {
			// Manual tilt: a touch on the right half accelerates, a touch on the left half brakes,
			// and no touch coasts. Auto tilt: any low touch brakes, and no touch accelerates.
			case AcceMode.MANUEL:
				foreach (Touch touch in Input.touches) {
					if (touch.position.y < (Screen.height / 1.5f)) {
						haveTouch = true;
						if (touch.position.x > (Screen.width / 2f)) {
							isVerticalMove = true;
							isBreak = false;
						} else {
							isVerticalMove = false;
							isBreak = true;
						}
					}
				}
				if (!haveTouch) {
					isVerticalMove = false;
					isBreak = false;
				}
				break;
			case AcceMode.AUTO:
				foreach (Touch touch in Input.touches) {
					if (touch.position.y < (Screen.height / 1.5f)) {
						isVerticalMove = false;
						isBreak = true;
						haveTouch = true;
					} else {
						haveTouch = false;
					}
				}
				
				if (!haveTouch) {
					isVerticalMove = true;
					isBreak = false;
				}
				break;
			}
			break;
			
		// The left 13% of the screen steers left and 13 to 50% steers right, both easing toward
		// ±maxSteeringAngle. Manual mode brakes at 50 to 80% and accelerates beyond 80%; auto mode
		// brakes anywhere right of centre.
		case SteerMode.TOUCH:
			foreach (Touch touch in Input.touches) {
				if (touch.position.y < (Screen.height / 1.5f)) {
					float touchPosX = touch.position.x;
					if (touchPosX < Screen.width * 0.5f) {
						if (touchPosX >= 0 && touchPosX <= Screen.width * 0.13f) {
							
							steeringAngle = Mathf.Lerp (steeringAngle, -maxSteeringAngle, steeringTouchSpeed * Time.fixedDeltaTime);
							cBodyTargetZRot = steeringAngle;
							needfixPosForTouch = true;
							fixPosForTouch = false;
							setSteeringAngle ();
							steeringTouch = true;
						} else if (touchPosX > Screen.width * 0.13f && touchPosX < Screen.width * 0.5f) {
							steeringAngle = Mathf.Lerp (steeringAngle, maxSteeringAngle, steeringTouchSpeed * Time.fixedDeltaTime);
							cBodyTargetZRot = steeringAngle;
							needfixPosForTouch = true;
							fixPosForTouch = false;
							setSteeringAngle ();
							steeringTouch = true;
						}
					}
					
					switch (GameData.CurrentAcceMode) {
					case AcceMode.MANUEL:
						if (touchPosX > Screen.width * 0.5f && touchPosX <= Screen.width * 0.8f) {
							isVerticalMove = false;
							isBreak = true;
							haveTouch = true;
						} else if (touchPosX > Screen.width * 0.8f) {
							isVerticalMove = true;
							isBreak = false;
							haveTouch = true;
						}
						break;
					case AcceMode.AUTO:
						if (touchPosX > Screen.width * 0.5f) {
							isVerticalMove = false;
							isBreak = true;
							haveTouch = true;
						}
						break;
					}
				} else {
					steeringTouch = false;
					haveTouch = false;
				}
			}
			
			// Lifting the steering finger re-centres the angle and, once per release, arms
			// fixPosForTouch for the barrier alignment.
			if (!steeringTouch) {
				steeringAngle = 0f;
				cBodyTargetZRot = 0f;
				maxAcce = 0.15f;
				
				if (needfixPosForTouch) {
					needfixPosForTouch = false;
					fixPosForTouch = true;
				}
				
				setSteeringAngle ();
			}
			
			if (!haveTouch) {
				if (GameData.CurrentAcceMode == AcceMode.MANUEL) {
					isVerticalMove = true;
					isBreak = false;
				} else {
					isVerticalMove = false;
					isBreak = false;
				}
			}
			
			break;
		}
	}
	
	
	/// <summary>
	/// Swipe start and current positions, kept across steps so the drag is measured from where the
	/// touch began.
	/// </summary>
	private Vector2 swipeStartPos = Vector2.zero;
	private Vector2 swipeMovedPos = Vector2.zero;
	

	/*
	a. steeringAngle is set in this function. 
	b. This funciton is called in any program flow.
	*/
	private void setSteeringAngle ()
	{
		// Clears roll spin whenever steering is applied.
		if (steeringAngle != 0)
			rigidbody.angularVelocity = new Vector3 (rigidbody.angularVelocity.x, rigidbody.angularVelocity.y, 0);
		
		//Limit angle
		speedFactor = Mathf.Min (1, currentSpeed / maxVerticalSpeed);
		// limitAngle runs from maxSteeringAngle at rest to minSteeringAngle at speed 300. With 10
		// and 0.25, speed 150 gives 10 + (0.25 − 10) × 0.5 = 5.125 degrees.
		float currentSpeedFactor = Mathf.Min (1, currentSpeed / 300);
		limitAngle = Mathf.Lerp (maxSteeringAngle, minSteeringAngle, currentSpeedFactor);

		// The angle is clamped to ±limitAngle before steeringAngleFactor is taken, which keeps
		// that factor within 0 to 1.
		steeringAngle = Mathf.Max (-limitAngle, Mathf.Min (limitAngle, steeringAngle));
		steeringAngleFactor = Mathf.Abs (steeringAngle) / limitAngle;

		// Below 6 units per second the car does not yaw, though steeringAngleFactor keeps the
		// clamped value.
		if (rigidbody.velocity.magnitude < 6) {
			steeringAngle = 0;
		}
		// Yaw per call is steeringAngle × 25 × the fixed step, so 5 degrees at a 0.02 s step turns
		// the car 2.5 degrees.
		trans.Rotate (0, steeringAngle * 25f * Time.fixedDeltaTime, 0);
		
		//LIMIT WONDERING
		RaycastHit hit;
		// Casts from 10 units above the car along its right side to find the side barrier. A
		// distance over 10 sets the left-side flag, and in TWO_WAY mode also the wrong-way flag,
		// which adds to the wrong-direction distance at high speed.
		if (Physics.Raycast (trans.position + Vector3.up * 10.0f, trans.TransformDirection (Vector3.right), out hit)) {
			
			currentNormalOfSideBarrier = hit.normal;
			currentLeftBarrierDistance = hit.distance;
			
			if (hit.distance > 10.0f) {
				IsInLeftSide = true;
			} else {
				IsInLeftSide = false;
			}
			
			if (hit.distance > 10.0f && GameData.CurrentGameMode == GameMode.TWO_WAY) { //wrong way
				if(currentSpeed >= GameData.HIGH_SPEED){
					InGameStatics.distanceInWrongDir += (currentSpeed * Time.fixedDeltaTime / 1000f);
				}
				IsInWrongWay = true;
				
			} else {
				IsInWrongWay = false;
			}
			
			// angle is 0 when the car runs parallel to the barrier, with its forward at 90 degrees
			// to the barrier normal, and nears ±90 as the car turns to face the barrier or away
			// from it.
			float angle = Vector3.Angle (hit.normal, trans.TransformDirection (Vector3.forward)) - 90f;
			
			// Beyond 85 degrees the car is stopped and snapped parallel at once, with a white
			// flash.
			if (Mathf.Abs(angle) > 85.0f) { 
				rigidbody.velocity = Vector3.zero;
				rigidbody.angularVelocity = Vector3.zero;
				trans.Rotate (0f, -angle, 0f, Space.World);
				InGameMenu.showWhiteBg = true;
				
			}
			
			//Magic steering!!!
			else if (GameData.CurrentSteerMode == SteerMode.NORMAL
				|| GameData.CurrentSteerMode == SteerMode.SWIPE) {
				// In swipe and NORMAL modes, while diffAcce shows a tilt change above 0.0025, the
				// car turns back toward parallel, more strongly at speed. At speed 150 (limitAngle
				// 5.125 of 10) the factor is 0.4875, so angle 10, step 0.02 and rate 5 give about
				// 0.49 degrees per step; swipe's rate of 10 doubles that.
				if (diffAcce > 0.0025f) {
					float correctionSpeed = 5f;
					if (GameData.CurrentSteerMode == SteerMode.SWIPE)
						correctionSpeed = 10f;
					
					trans.Rotate (0f, -angle * Time.fixedDeltaTime * correctionSpeed * (1f - (limitAngle / maxSteeringAngle)), 0f, Space.World);
				}

			} else if (GameData.CurrentSteerMode == SteerMode.TOUCH && fixPosForTouch) {
				// In TOUCH mode the same alignment runs after a steering release until the car is
				// within 1 degree of parallel.
				trans.Rotate (0f, -angle * Time.fixedDeltaTime * 5f * (1f - (limitAngle / maxSteeringAngle)), 0f, Space.World);
				
				if (Mathf.Abs (angle) <= 1f)
					fixPosForTouch = false;
			}
		}
		
		// Called every time; positionCorrection returns at once unless a collision has armed it.
		positionCorrection ();
	}
	
	/// <summary>
	/// After a collision, waits 3 s of calls, or 6 s while any police exist, then resolves the
	/// collision once if the car has nearly stopped. A live police car within 10 units busts the
	/// player; otherwise nearby traffic is removed and the car is set parallel to the barrier, 10
	/// units from it.
	/// </summary>
	private void positionCorrection() {
		if (GameStates.CURRENT_GAME_STATE != GameStates.IN_GAME || !isNeedPosCorrection)
			return;
		
		// The timer advances one fixed step per call, so it only runs while setSteeringAngle is
		// being called.
		positionCorrectionTimeCount += Time.fixedDeltaTime;
		float policePosCorrectionFactor = 0.0f;
		if (PoliceControl.policeCount > 0)
			policePosCorrectionFactor = 3.0f;
		
		if (positionCorrectionTimeCount >= (3f + policePosCorrectionFactor)) {
			
			positionCorrectionTimeCount = 0;
			isNeedPosCorrection = false;
			
			// A car still moving faster than 7 is left alone, and the correction is dropped until
			// the next collision.
			if (rigidbody.velocity.magnitude > 7f)
				return;
			
			GameObject[] police = GameObject.FindGameObjectsWithTag ("police");
			// min starts at 999, so with no live police it stays above 10.
			float min = 999;
			float dist = 0;
			
			foreach (GameObject p in police) {
				if (p.GetComponent<PoliceControl> ().isDeath == false) {
					dist = Vector3.Distance (trans.position, p.transform.position);
					
					if (min > dist) {
						min = dist;
					}
				}
			}
			
			if (min < 10) /********* Touching a police car when changing a direction !! : you will be busted:) **************/
			{
				CameraControl.crashPoint = trans.position;
				GameStates.CURRENT_GAME_STATE = (int)GameOverState.GAMEOVER;
				
				GameObject flyScoreText = (GameObject)Instantiate (flyingScoreTextPrefab, Vector3.zero, Quaternion.identity);
				flyScoreText.GetComponent<FlyingScoreText> ().scoreText = "* BUSTED *";
				flyScoreText.GetComponent<FlyingScoreText> ().setCustomColor (Color.red);
				flyScoreText.transform.position = Vector3.up + Vector3.forward;
				
			} else {
				// Every vehicle less than 50 units ahead, which includes all vehicles behind, goes
				// back to the pool; police cars are destroyed only from 1 unit behind to 20 units
				// ahead.
				GameObject[] vehicle = GameObject.FindGameObjectsWithTag ("vehicle");
				foreach (GameObject v in vehicle) {
					if (v.transform.position.z - trans.position.z < 50f) {
						ObjectPooling.Despawn (v);
					}
				}
				
				foreach (GameObject p in police) {
					if (p.transform.position.z - trans.position.z < 20f) {
						if (p.transform.position.z - trans.position.z > -1f)
							DestroyObject (p);
					}
				}
				
				rigidbody.velocity = Vector3.zero;
				rigidbody.angularVelocity = Vector3.zero;
				// Uses the barrier normal from the last raycast, then shifts x so the barrier ends
				// up 10 units away: at a barrier distance of 4, the car moves 6 units toward -x.
				float angle = Vector3.Angle (currentNormalOfSideBarrier, trans.TransformDirection (Vector3.forward)) - 90f;
				trans.Rotate (0f, -angle, 0f, Space.World);
				trans.position = new Vector3 (trans.position.x - (10.0f - currentLeftBarrierDistance), trans.position.y, trans.position.z);			
				trans.localEulerAngles = new Vector3 (trans.localEulerAngles.x, trans.localEulerAngles.y, 0f);
				InGameMenu.showWhiteBg = true;
			}
		}
	}
	
	/// <summary>
	/// Called on barrier contact. While the car's forward is more than 100 degrees from the contact
	/// normal, it turns the car by the excess, signed by barrier side, until the gap is at most
	/// 100. It then levels pitch and roll and moves the car 0.3 units along x (plus for a left
	/// barrier, minus for a right one) and 0.2 units up.
	/// </summary>
	private void rotationCorrection(Vector3 contactNormal,bool sideBarrierIsLeft) {
		float angle = Vector3.Angle (contactNormal, trans.TransformDirection (Vector3.forward));
		float leftRightFactor = -1f;
		if (sideBarrierIsLeft)
			leftRightFactor = 1f;
		
		while (angle > 100f) {
			trans.Rotate (0f, (angle - 100f) * leftRightFactor, 0f, Space.World);
			angle = Vector3.Angle (contactNormal, trans.TransformDirection (Vector3.forward));
		}
		
		rigidbody.angularVelocity = Vector3.zero;
		trans.localEulerAngles = new Vector3 (0, trans.localEulerAngles.y, 0f);
		trans.position = new Vector3 (trans.position.x + 0.3f * leftRightFactor, trans.position.y + 0.2f, trans.position.z);
	}
   
	
	private void OnCollisionEnter(Collision collision)
	{
		// Only the vehicle, police and two barrier tags react here, and each such contact restarts
		// the position correction timer.
		if (collision.transform.tag.Equals("vehicle") || collision.transform.tag.Equals("police") || collision.transform.tag.Equals("rightSideBarrier") || collision.transform.tag.Equals("leftSideBarrier"))
		{
			
			isNeedPosCorrection = true;
			positionCorrectionTimeCount = 0f;
		
			if (collision.transform.tag.Equals("police"))
			{

				
				// Any police hit re-arms the 0.25 s velocity lock.
				isPreventVelocity = true;
				preventVelocityTimeout = 0f;
				
				// A police hit busts the player below speed 30, or at high speed when the velocity
				// magnitude changed by more than 8 from the Update sample; otherwise the police
				// car is counted as eliminated.
				if (GameStates.CURRENT_GAME_STATE == GameStates.IN_GAME && (currentSpeed < 30 || ( Mathf.Abs(currentVelocityMagnitude - rigidbody.velocity.magnitude) > 8f && currentSpeed >= GameData.HIGH_SPEED))) {
					
			
					
					CameraControl.crashPoint = collision.contacts[0].point;
					GameStates.CURRENT_GAME_STATE = (int)GameOverState.GAMEOVER;
					
					if (GameData.IsSound) crashSound.Play ();
					
					GameObject carExplosion = (GameObject)Instantiate (carExplosionEffectPrefab, new Vector3 (collision.contacts[0].point.x, (trans.position.y + 1), collision.contacts[0].point.z), Quaternion.Euler (trans.eulerAngles));
					carExplosion.transform.parent = trans;
					GameObject flyScoreText = (GameObject)Instantiate (flyingScoreTextPrefab, Vector3.zero, Quaternion.identity);
					flyScoreText.GetComponent<FlyingScoreText> ().scoreText = "* BUSTED *";
					flyScoreText.GetComponent<FlyingScoreText> ().setCustomColor (Color.red);
					flyScoreText.transform.position = Vector3.up + Vector3.forward;
					
				} else {
					PoliceControl pc = collision.transform.GetComponent<PoliceControl>();
					// The increment happens on every hit that does not bust the player; isDeath
					// keeps the same police car from being counted twice.
					if ((pc.crashCount += 1) >= 1) {
						if (!collision.transform.GetComponent<PoliceControl> ().isDeath) {
							
							// Show how many police are destroyed and give a bonus
							showPoliceDefeated ();
							
							collision.transform.GetComponent<PoliceControl> ().isDeath = true;
							CameraControl.isNeedToKillPolice = true;
						}
					}
					
					/**** Minor explosion effect when collide with police car ****/
					GameObject smallExplosion = (GameObject)Instantiate (smallExplosionEffectPrefab, new Vector3 (collision.contacts[0].point.x, trans.position.y + 1, collision.contacts[0].point.z), Quaternion.Euler (trans.eulerAngles));
					smallExplosion.transform.parent = trans;
					CameraControl.isVibrate = true;
					
					
					/**** Sound effects of minor explosion ****/
					if(GameData.IsSound) smallCrashSound.Play ();
				}
			}
			else if (collision.transform.tag.Equals ("vehicle")) {
				// A vehicle hit ends the game only at high speed with a velocity change above 7.5;
				// lighter hits give sparks at high speed, or a small explosion below it.
				CameraControl.isVibrate = true;
				if (Mathf.Abs (currentVelocityMagnitude - rigidbody.velocity.magnitude) > 7.5f && GameStates.CURRENT_GAME_STATE == GameStates.IN_GAME && currentSpeed >= GameData.HIGH_SPEED) {
					CameraControl.crashPoint = collision.contacts[0].point;
					GameStates.CURRENT_GAME_STATE = (int)GameOverState.GAMEOVER;
					
					if(GameData.IsSound) crashSound.Play ();
					
					GameObject carExplosion = (GameObject)Instantiate (carExplosionEffectPrefab, new Vector3 (collision.contacts[0].point.x, (trans.position.y + 1), collision.contacts[0].point.z), Quaternion.Euler (trans.eulerAngles));
					carExplosion.transform.parent = trans;
					isPreventVelocity = true;
					preventVelocityTimeout = 0f;
					
				} else {/******** HIGH SPEED!!!!! 150km/h *******/
					if(currentSpeed >= GameData.HIGH_SPEED){
						generateSparkEffect (new Vector3 (collision.contacts[0].point.x, (trans.position.y + 0.5f), collision.contacts[0].point.z), Quaternion.Euler (trans.eulerAngles));
						if(GameData.IsSound && !sparkSound.isPlaying) sparkSound.Play ();
					}else {
						GameObject smallExplosion = (GameObject)Instantiate (smallExplosionEffectPrefab, new Vector3 (collision.contacts[0].point.x, (trans.position.y + 1), collision.contacts[0].point.z), Quaternion.Euler (trans.eulerAngles));
						smallExplosion.transform.parent = trans;
						CameraControl.isVibrate = true;
						
						if(GameData.IsSound) smallCrashSound.Play ();
					}
				}
				
			} else {
				// Barrier contacts straighten the car through rotationCorrection and always spark.
				bool sideBarrierIsLeft = true;
				if (collision.transform.tag.Equals("rightSideBarrier") || collision.transform.tag.Equals("leftSideBarrier")) {
					sideBarrierIsLeft = true;
					if(collision.transform.tag.Equals ("rightSideBarrier"))
						sideBarrierIsLeft = false;
						
					rotationCorrection(collision.contacts[0].normal, sideBarrierIsLeft);
				}
				
				generateSparkEffect (new Vector3 (collision.contacts[0].point.x, (trans.position.y + 0.5f), collision.contacts[0].point.z), Quaternion.Euler (trans.eulerAngles));
				if(GameData.IsSound && !sparkSound.isPlaying) sparkSound.Play ();
				
			}
		}
	}

	/// <summary>
	/// Keeps a single spark child object: a new one is made only when none exists, flipped 180
	/// degrees about x and parented to the car so it follows it.
	/// </summary>
	private void generateSparkEffect(Vector3 pos,Quaternion rot){
		if (sparkEffect == null) {
			sparkEffect = (GameObject)Instantiate (sparkEffectPrefab, pos, rot);
			sparkEffect.transform.parent = trans;
			
			sparkEffect.transform.Rotate (180f, 0, 0f, Space.Self);
		}
	}
	
	/// <summary>
	/// The end of any collision schedules the spark for destruction after 0.25 s; once destroyed,
	/// the reference compares equal to null and a new spark can spawn.
	/// </summary>
	private void OnCollisionExit(Collision collision) {
		if (sparkEffect != null) {
			DestroyObject (sparkEffect, 0.25f);
		}
	}
	
	private int groundHitIndex = 0;
	/// <summary>
	/// Polls one wheel per frame in turn, so each ground flag is refreshed every fourth frame; the
	/// shadow is hidden only when both front wheels are off the ground.
	/// </summary>
	private void checkGroundHit() {
		WheelHit hit;
		switch (groundHitIndex) {
		case 0:
			FL_ground = flWheelCollider.GetGroundHit (out hit);
			break;
		case 1:
			FR_ground = frWheelCollider.GetGroundHit (out hit);
			break;
		case 2:
			RL_ground = rlWheelCollider.GetGroundHit (out hit);
			break;
		case 3:
			RR_ground = rrWheelCollider.GetGroundHit (out hit);
			break;
		}
		
		if (++groundHitIndex > 3)
			groundHitIndex = 0;
		
		if (!FL_ground && !FR_ground) {
			shadow.renderer.enabled = false;
		} else {
			shadow.renderer.enabled = true;
		}
	}
	
	/// <summary>
	/// Leaving a vehicle's trigger at high speed counts a close overtake. The score text appears
	/// 1.5 units toward the overtaken car's side, and the combo pitch is 1 + combo/10, so a combo
	/// of 5 plays at 1.5.
	/// </summary>
	private void OnTriggerExit(Collider other) {
		if (currentSpeed >= GameData.HIGH_SPEED && GameStates.CURRENT_GAME_STATE == GameStates.IN_GAME && other.transform.tag.Equals ("vehicle")) {
			int overTakeCount = InGameStatics.IncCloseOverTakeCount ();
			float leftRightVal = Mathf.Sign (other.transform.position.x - trans.position.x);
			
			GameObject flyScoreText = (GameObject)Instantiate (flyingScoreTextPrefab, Vector3.zero, Quaternion.identity);
			flyScoreText.GetComponent<FlyingScoreText> ().scoreText = "+" + overTakeCount;
			flyScoreText.transform.position = Vector3.right * leftRightVal * 1.5f + Vector3.down * 1.5f + Vector3.forward;
			if(GameData.IsSound){
				comboSound.pitch = 1f + (InGameStatics.closeOverTakeComboCount / 10f);
				comboSound.Play ();
			}
		}
	}
	
	/// <summary>
	/// Shown only in active play: increments the defeated count and shows a label 1.5 units up with
	/// the new count 0.9 units up, both after 0.75 s.
	/// </summary>
	private void showPoliceDefeated(){

		if (GameStates.CURRENT_GAME_STATE == GameStates.IN_GAME) {


			int defeatedCnt = InGameStatics.IncDefeatedCount ();
			
			GameObject flyScoreText = (GameObject)Instantiate (flyingScoreTextPrefab, Vector3.zero, Quaternion.identity);
			flyScoreText.GetComponent<FlyingScoreText> ().scoreText = "Police Eliminated";
			flyScoreText.GetComponent<FlyingScoreText> ().delay = 0.75f;
			flyScoreText.transform.position = (Vector3.down * -1.5f) + Vector3.forward;
			
			flyScoreText = (GameObject)Instantiate (flyingScoreTextPrefab, Vector3.zero, Quaternion.identity);
			flyScoreText.GetComponent<FlyingScoreText> ().scoreText = "+" + defeatedCnt;
			flyScoreText.GetComponent<FlyingScoreText> ().delay = 0.75f;
			flyScoreText.transform.position = (Vector3.down * -0.9f) + Vector3.forward;
			if(GameData.IsSound){
				comboSound.pitch = 1f + (InGameStatics.closeOverTakeComboCount / 10f);
				comboSound.Play ();
			}
		}
		
	}
	
	/*
	Moment when change in a environment
	*/
	private void OnTriggerEnter(Collider other) {
		
		// Trigger volumes tagged inside and outside set CameraControl.isInside; other tags are
		// ignored.
		if (GameStates.CURRENT_GAME_STATE == GameStates.IN_GAME) {
			if (other.transform.tag.Equals("inside")) {
				CameraControl.isInside = true;
			} else if (other.transform.tag.Equals("outside")) {
				CameraControl.isInside = false;
			}
		}
	}
	
	/// <summary>
	/// Adds a new AudioSource to this object on each call, so each clip has its own source and
	/// clips can overlap.
	/// </summary>
	AudioSource addAudio (AudioClip clip, bool loop, bool playAwake, float vol) {
		AudioSource newAudio = gameObject.AddComponent<AudioSource>();
		newAudio.clip = clip;
		newAudio.loop = loop;
		newAudio.playOnAwake = playAwake;
		newAudio.volume = vol;
		return newAudio;
	}
	
	/// <summary>
	/// While accelerating, finds the first gear whose top exceeds currentSpeed, maps the speed
	/// within that gear to 0 to 1, and eases pitch toward idle × (1 + ratio), showing nitro above
	/// 0.75 of the gear. With gears ending at 80 and 120, speed 100 is halfway through the third
	/// gear, so the target pitch is 0.975 at idle 0.65. Above the last gear nothing changes.
	/// </summary>
	private void engineControl() {
		if (isVerticalMove) {
			float maxThreshold=0f;
			float minThreshold=0f;
			for (int i=0; i< gearRatio.Length; i++) {
				if (gearRatio[i] > currentSpeed) {
					if (i == 0)
						minThreshold = 0;
					else
						minThreshold = gearRatio[i-1];
					
					maxThreshold = gearRatio[i];
					
					float normalizedRatio = (currentSpeed - minThreshold)/(maxThreshold-minThreshold);
					if (nitro) {
						if (normalizedRatio > 0.75f) {
							if (!nitro.activeSelf) {
								nitro.SetActive (true);
							}
						} else {
							if (nitro.activeSelf) {
								nitro.SetActive (false);
							}
						}
					}
					
					float p = normalizedRatio*idleSoundPitch;
					motorSound.pitch = Mathf.Lerp (motorSound.pitch, p+idleSoundPitch, 5*Time.deltaTime);
					break;
				}
			}
			
		} else {
			// Off the throttle, pitch eases back to idle.
			motorSound.pitch = Mathf.Lerp (motorSound.pitch, idleSoundPitch, 5*Time.deltaTime);
		}
		
		// Play sound
		if (GameData.IsSound && GameStates.CURRENT_GAME_STATE == GameStates.IN_GAME) {
			if (!motorSound.isPlaying)
				motorSound.Play ();
		} else {
			motorSound.Stop ();
		}
	}
}
