/*
 * Runs the player's chase camera and sets the scene's lighting, weather, music and police chase
 * around it. Awake sets the shared vehicle shader and vignette, and Start applies the chosen
 * location's skybox, fog colour, sun and rain. Each LateUpdate spawns the player car when it is
 * missing, spawns or removes the police car, then places the camera for the current camera type or
 * for the crash view. Update drives thunder, sun glare, music and speed-scaled vignetting, and
 * FixedUpdate spreads vehicle AI over the pooled cars. Other scripts steer it through static flags
 * such as isVibrate, crashPoint, isInside and isNeedToKillPolice.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour 
{
	private float yFactor = 2;
	private float zFactor = 2;
	
	public Material vehicleMat;
	
	public GameObject[] playerCarPrefab;
	public GameObject policeCarPrefab;
	private GameObject policeCar;
	public GameObject backCamPrefab;
    
	private Transform trans;
	private GameObject playerCar;
	private GameObject backCam;
	
	/// <summary>
	/// Anchor for the game-over camera; LateUpdate puts the camera beside this point and aims it at
	/// the car.
	/// </summary>
	public static Vector3 crashPoint;
    
	/// <summary>
	/// When set, LateUpdate shakes the camera up and down for a short time and then clears the flag
	/// itself.
	/// </summary>
	public static bool isVibrate;
	private float vibrateVal;
    
	private MotionBlur motionBlur;
	public static bool isMotionBlur;
    
	public static int musicCount = 0;
	private bool musicFirstPlay = true;
    
	public ParticleSystem rainPs;
	public static bool isInside;
	
	public Light sunLight;
	public Light sunLightRoad;
	
	public Color sunLightColor1;
	public Color sunLightColor2;
	public Color sunLightRoadColor1;
	public Color sunLightRoadColor2;
	
	public GameObject camSunEffect;
	public GameObject sunEffect;
	
	/// <summary>
	/// When set, the police car is destroyed once it is more than 20 units behind the camera on z.
	/// </summary>
	public static bool isNeedToKillPolice;
	
	private Vignetting vig;
	
	/// <summary>
	/// Player pose captured on the first frame above HIGH_SPEED; the police car later spawns from
	/// this pose, so it appears where the player was.
	/// </summary>
	private Vector3 recordedPlayerPos = Vector3.zero;
	private Vector3 recordedPlayerEuler = Vector3.zero;
	
    void Awake()
    {
        // Changing the shader on this material asset affects every renderer that shares it.
        if (GameData.CurrentGfxQuality == GfxQuality.HIGH)
        {
            vehicleMat.shader = Shader.Find("Custom/FoggyReflectDiffuse");
        }
        else
        {
            vehicleMat.shader = Shader.Find("Custom/VehicleShader");
        }

        vig = GetComponent<Vignetting>();
        vig.enabled = true;
		
		camera.farClipPlane = 2000;
    }
	// Use this for initialization
	void Start () 
	{
		PoliceControl.policeCount = 0;
		
		trans = transform;
		trans.position = Vector3.up * 10;
		
		isInside = false;
		
		musicFirstPlay = true;
		motionBlur = GetComponent< MotionBlur >();
		isMotionBlur = false;
		
		isNeedToKillPolice = false;
		
		// Locations 0, 1 and 3 are sunny and differ only in skybox; location 2 is overcast with
		// dim light and no sun effects. Rain is left on for 2 because controlStorm sets it every
		// frame. Any other value keeps the scene defaults.
		switch(GameData.SELECTED_LOCATION)
		{
		case 0:
			RenderSettings.skybox = (Material)Resources.Load("skyboxes/Sunny1 Skybox");
			Shader.SetGlobalFloat("CustomFogColorR", 0.72941f);
            Shader.SetGlobalFloat("CustomFogColorG", 0.823529f);
            Shader.SetGlobalFloat("CustomFogColorB", 0.917647f);
			rainPs.enableEmission = false;
			sunLight.intensity = 0.9f;
			sunLight.color = sunLightColor1;
			if(GameData.CurrentGfxQuality != GfxQuality.LOW)
			{
				camSunEffect.SetActive(true);
			}
			else
			{
				camSunEffect.SetActive(false);
			}
			sunEffect.SetActive(true);
			break;
		case 1:
			RenderSettings.skybox = (Material)Resources.Load("skyboxes/Sunny2 Skybox");
			Shader.SetGlobalFloat("CustomFogColorR", 0.72941f);
            Shader.SetGlobalFloat("CustomFogColorG", 0.823529f);
            Shader.SetGlobalFloat("CustomFogColorB", 0.917647f);
			rainPs.enableEmission = false;
			sunLight.intensity = 0.9f;
			sunLight.color = sunLightColor1;
			if(GameData.CurrentGfxQuality != GfxQuality.LOW)
			{
				camSunEffect.SetActive(true);
			}
			else
			{
				camSunEffect.SetActive(false);
			}
			sunEffect.SetActive(true);
			break;
		case 2:
			RenderSettings.skybox = (Material)Resources.Load("skyboxes/Overcast1 Skybox");
			Shader.SetGlobalFloat("CustomFogColorR", 0.30588f);
            Shader.SetGlobalFloat("CustomFogColorG", 0.384313f);
            Shader.SetGlobalFloat("CustomFogColorB", 0.443137f);
			sunLight.intensity = 0.3f;
			sunLight.color = sunLightColor2;
			camSunEffect.SetActive(false);
			sunEffect.SetActive(false);
			break;
		case 3:
			RenderSettings.skybox = (Material)Resources.Load("skyboxes/Sunny1 Skybox");
			Shader.SetGlobalFloat("CustomFogColorR", 0.72941f);
            Shader.SetGlobalFloat("CustomFogColorG", 0.823529f);
            Shader.SetGlobalFloat("CustomFogColorB", 0.917647f);
			rainPs.enableEmission = false;
			sunLight.intensity = 0.9f;
			sunLight.color = sunLightColor1;
			if(GameData.CurrentGfxQuality != GfxQuality.LOW)
			{
				camSunEffect.SetActive(true);
			}
			else
			{
				camSunEffect.SetActive(false);
			}
			sunEffect.SetActive(true);
			break;
		}
	}
	
	public static float currentZPos = 0;
	
	private void policeControl()
	{
		if(isNeedToKillPolice)
		{
			if(policeCar)
			{
				// Example: with the camera at z 500, a police car at z 479 is removed. The timer
				// is reset so a new police car can be spawned later.
				if(policeCar.transform.position.z < (trans.position.z - 20))
				{
					isNeedToKillPolice = false;
					DestroyObject(policeCar);
					startPoliceAlive = false;
					policeAliveTimeCount = 0;
					return;
				}
			}
		}
		
		if(GameData.CurrentGameMode == GameMode.POLICE)
		{
			if(!policeCar)
			{
				if(PlayerCarControl.currentSpeed > GameData.HIGH_SPEED)
				{
					// First frame above HIGH_SPEED records the pose; later fast frames add to the
					// timer until it passes 0.6 s.
					if(!startPoliceAlive)
					{
						startPoliceAlive = true;
						recordedPlayerPos = playerCar.transform.position;
						recordedPlayerEuler = playerCar.transform.localEulerAngles;
					}
					else
					{
						// The timer keeps counting even if speed drops below 150 and is reset only
						// when the police car is destroyed.
						policeAliveTimeCount += Time.deltaTime;
						if(policeAliveTimeCount > 0.6f)
						{
							// Spawns 2 units along world x, to the right when IsInLeftSide is true
							// and to the left otherwise. Once policeCar is set, the outer check
							// stops further spawns.
							policeCar = Instantiate(policeCarPrefab, recordedPlayerPos + 
							(Vector3.right * (PlayerCarControl.IsInLeftSide ? 2 : -2)),
							Quaternion.Euler(recordedPlayerEuler)) as GameObject;
						}
					}
				}
			}
		}
	}
	
	private void LateUpdate()
	{	
		// In the LANDSCAPE state the player car and every object tagged "police" are destroyed and
		// the spawn timer is cleared.
		if(GameStates.CURRENT_GAME_STATE != (int)GameOverState.LANDSCAPE)
		{
			if(!playerCar)
			{
				// Created at the origin from the selected car index, and created again whenever it
				// has been destroyed.
				playerCar = Instantiate(playerCarPrefab[GameData.CURRENT_CAR_INDEX], Vector3.zero, Quaternion.identity) as GameObject;
				
				if(GameData.CurrentGameMode == GameMode.POLICE)
				{
					// In police mode the rear camera sits 4 units back and 2.2 units up and is
					// parented to the car so that it follows. The rotation turns it 180 degrees
					// about y and z.
					backCam = Instantiate(backCamPrefab, 
						playerCar.transform.position + 
						Vector3.back * 4 +
						Vector3.up * 2.2f,
						Quaternion.identity) as GameObject;
					
					backCam.transform.parent = playerCar.transform;
					
					backCam.transform.rotation = Quaternion.Euler(new Vector3(0,180,180));
					
				}
			}
			
			policeControl();
		}
		else
		{
			if(playerCar)DestroyObject(playerCar);
			GameObject[] _policeCars = GameObject.FindGameObjectsWithTag("police");
			foreach(GameObject _policeCar in _policeCars)
			{
				DestroyObject(_policeCar);
			}
			startPoliceAlive = false;
			policeAliveTimeCount = 0;
		}
		
		if(GameStates.CURRENT_GAME_STATE == (int)GameOverState.GAMEOVER)
		{
			if(backCam)
			{
				DestroyObject(backCam);
			}
		}
		
		float vibrateFactor = 0;
		
		if(isVibrate)
		{
			// Phase grows by 20 per second, so the shake ends after about 0.225 s, before a full
			// sine cycle. The amplitude is speed/400; at speed 200 the peak is 0.5 units. It is
			// applied only in GAMEPLAY.
			vibrateVal += 20 * Time.deltaTime;
			vibrateFactor = Mathf.Sin(vibrateVal);
			vibrateFactor *= PlayerCarControl.currentSpeed / 400;
			if(vibrateVal > 4.5f)
			{
				vibrateVal = 0;
				isVibrate = false;
			}
		}
		
		if(playerCar)
		{
			// Yaw is eased at 5 × deltaTime, so the camera swings behind the car with a lag, and
			// only yaw is used for its offset.
			float targetY = playerCar.transform.eulerAngles.y;
			float curY = trans.eulerAngles.y;
			curY = Mathf.LerpAngle(curY,targetY ,5 * Time.deltaTime);
			
			Quaternion playerRot = Quaternion.Euler(0,curY,0);
			
			// DeltaAngle maps Euler x into -180..180, so 350 becomes -10 and the pitch term below
			// uses 10.
			float playerPitch = Mathf.DeltaAngle(0,playerCar.transform.localEulerAngles.x); 
			
			if (GameStates.CURRENT_GAME_STATE == (int)GameOverState.GAMEPLAY)
			{
				// Type 0 eases toward a fixed 4 up and 6 back. Type 1 starts at 2 up and 5 back
				// and adds 0.1 per degree of pitch, so a pitch of 10 gives 3 and 6. LerpAngle
				// gives the same result as Lerp for values this small.
				if(GameData.CAMERA_TYPE < 2)
				{
					if(GameData.CAMERA_TYPE == 0)
					{
						yFactor = Mathf.LerpAngle(yFactor,4,3 * Time.deltaTime);
						zFactor = Mathf.LerpAngle(zFactor,6,3 * Time.deltaTime);
					}
					else
					{
						yFactor = 
							Mathf.LerpAngle(yFactor,
							2 + Mathf.Abs(playerPitch) * 0.1f
							,3 * Time.deltaTime);
						
						zFactor = 
							Mathf.LerpAngle(zFactor,
							5  + Mathf.Abs(playerPitch) * 0.1f
							,3 * Time.deltaTime);
					}
					
					trans.position = playerCar.transform.position + (Vector3.up * yFactor);
					
					// Offset is rotated by the yaw-only rotation, so the camera stays level behind
					// the car even when it pitches.
					trans.position -= playerRot * Vector3.forward * zFactor;
					
					trans.LookAt(playerCar.transform.position + (Vector3.up * 2));
				}
				else
				{
					// Any CAMERA_TYPE of 2 or more sits 1.4 above the car and 0.4 forward. It
					// copies the car's yaw directly, eases the pitch and uses no roll.
					yFactor = 
						Mathf.LerpAngle(yFactor,
						1.4f
						,3 * Time.deltaTime);
					
					trans.position = playerCar.transform.position + (Vector3.up * yFactor);

					trans.localEulerAngles = new Vector3(
						Mathf.LerpAngle(trans.localEulerAngles.x,playerCar.transform.localEulerAngles.x,3 * Time.deltaTime),
						playerCar.transform.localEulerAngles.y,
						0);
					

					trans.Translate(0,0,0.4f,Space.Self);
				}
				
				if(vibrateFactor != 0)
				{
					trans.position += Vector3.up * vibrateFactor;
				}
				
			}
			else if(GameStates.CURRENT_GAME_STATE == (int)GameOverState.GAMEOVER)
			{
				// Motion blur is forced off on LOW quality; on other qualities it follows
				// isMotionBlur.
				if(GameData.CurrentGfxQuality == GfxQuality.LOW)
				{
					isMotionBlur = false;
				}
				motionBlur.enabled = isMotionBlur;
				
				// The crash view is 3 units to the side (right when IsInLeftSide) and 1.25 up from
				// crashPoint.
				trans.position = crashPoint + 
					((PlayerCarControl.IsInLeftSide) ? (Vector3.right) : (Vector3.left)) * 3 +
					Vector3.up* 1.25f
					;
				 
				trans.LookAt(playerCar.transform.position);
			}
		}
	}
	
	void Update()
	{
		// Read before LateUpdate moves the camera, so the value is the camera's position from the
		// previous frame.
		currentZPos = trans.position.z;
		
		controlStorm();
		controlRoadSun();
		
		// A new clip is started whenever nothing is playing, so the track restarts after it ends.
		// Music stops outside GAMEPLAY or when it is off.
		if(GameData.IsMusic)
		{
			if(GameStates.CURRENT_GAME_STATE == (int)GameOverState.GAMEPLAY)
			{					
				if(!audio.isPlaying)
				{
					audio.volume = 0.5f * GameData.MusicLevel;
					audio.clip = (AudioClip)Resources.Load("sounds/ingamemusic" + musicCount);
					audio.Play();
				}
				
			}
			else
			{
				if(audio.isPlaying)
				{
					audio.Stop();
				}
			}
		}
		else
		{
			if(audio.isPlaying)
			{
				audio.Stop();
			}
		}
		
		if(GameStates.CURRENT_GAME_STATE == (int)GameOverState.GAMEOVER_RESULT)
		{
			audio.volume = 0.5f * GameData.MusicLevel;
		}
		
		// Effects scale linearly with speed and are not clamped; at half of maxVerticalSpeed they
		// give intensity 0.75, blurSpread 0.75 and blur 0.35.
		float _ratio = PlayerCarControl.currentSpeed / PlayerCarControl.maxVerticalSpeed;
		
		vig.intensity = 1.5f * _ratio;
		vig.blurSpread = 1.5f * _ratio;
		vig.blur = 0.7f * _ratio;
	}
	
	void FixedUpdate()
	{
		if (GameStates.CURRENT_GAME_STATE == (int)GameOverState.GAMEPLAY || GameStates.CURRENT_GAME_STATE == (int)GameOverState.GAMEOVER)
		{
			UpdateVehicleAI();
		}
	}
	
	private int vehicleUpdateInx = 0;

	/// <summary>
	/// Round-robin AI updates: each call continues from vehicleUpdateInx and runs at most two
	/// active pooled vehicles. It also ends at the end of the list, where the index wraps to 0.
	/// With ten active cars, a full pass takes five fixed steps. objList and vcScriptList are read
	/// with the same index.
	/// </summary>
	void UpdateVehicleAI()
	{
		bool _isDone = false;
		
		int _countInThisFrame = 0;
		
		// If the pool now has fewer entries than the saved index, the index restarts at 0.
		if(ObjectPooling.objList.Count > vehicleUpdateInx)
		{
			while(!_isDone)
			{
				if(ObjectPooling.objList[vehicleUpdateInx].activeSelf)
				{
					VehicleControl _vc = ObjectPooling.vcScriptList[vehicleUpdateInx];
					
					if(_vc)
					{
						_vc.VehicleUpdateAI();
						_countInThisFrame++;
						if(_countInThisFrame >= 2)_isDone = true;
					}
				}
				
				vehicleUpdateInx++;
				if(ObjectPooling.objList.Count <= vehicleUpdateInx)
				{
					vehicleUpdateInx = 0;
					_isDone = true;
				}
			}
		}
		else
		{
			vehicleUpdateInx = 0;
		}
		
	}
	
	private float policeAliveTimeCount;
	private bool startPoliceAlive;
	
	private void controlStorm()
	{
		if(GameData.SELECTED_LOCATION == 2)
		{
			if(isInside)
			{
				rainPs.enableEmission = false;
			}
			else
			{
				rainPs.enableEmission = true;
			}
			
			// The 10–20 s threshold is redrawn every frame. isShort flips after each flash, so
			// each long wait is followed by a second flash 0.05 s later, giving paired flashes at
			// intensity 2 over a base of 0.25.
			if(!isThunder)
			{
				thunderVal += Time.deltaTime;
				
				float _factor = Random.Range(10f,20f);
				if(isShort)_factor = 0.05f;
				
				if(thunderVal > _factor)
				{
					thunderVal = 0;
					isThunder = true;
					
					sunLight.intensity = 2f;
				}
			}
			else
			{
				thunderVal += Time.deltaTime;
				
				if(thunderVal > 0.05f)
				{
					isThunder = false;
					thunderVal = 0;
					isShort = !isShort;
					
					sunLight.intensity = .25f;
				}
			}
		}
	}
	
	private bool isThunder = false;
	private bool isShort = false;
	
	private float thunderVal;
	
	private void controlRoadSun()
	{
		if(GameData.SELECTED_LOCATION != 2)
		{
			float _factor = 0;
			
			if(GameStates.CURRENT_GAME_STATE == (int)GameOverState.GAMEPLAY)
			{
				// Dot of two yaw-only rotations is cos(Δ/2). Glare starts when |dot| falls below
				// 0.35, about a 139° difference. At 180° the dot is 0 and the factor reaches its
				// maximum of 0.5.
				Quaternion _cornerRoadLightRot = Quaternion.Euler(Vector3.up * sunLightRoad.transform.localEulerAngles.y);
				Quaternion _cameraRot = Quaternion.Euler(Vector3.up * trans.localEulerAngles.y);
				
				float _dotFactor = Mathf.Abs(Quaternion.Dot(_cornerRoadLightRot,_cameraRot));
				
				float _factorMul = 1 / 0.35f;
				
				_factor = Mathf.Max(0, (1 - _dotFactor - 0.65f) * _factorMul);
				
				_factor *= 0.5f;
			}
			else
			{
				_factor = 0;
			}
			
			sunLightRoad.color = Color.Lerp(sunLightRoadColor1,sunLightRoadColor2,_factor * 0.5f);
			// With the factor capped at 0.5, road light reaches at most 0.825 and sun light at
			// most 0.875. This overwrites the 0.9 set in Start every frame.
			sunLightRoad.intensity = Mathf.Lerp(0.5f,1.15f,_factor);
			
			sunLight.intensity = Mathf.Lerp(0.75f,1,_factor);
			
			// The glare sprites are hidden by zero alpha while isInside is set.
			if(!isInside)
			{
				camSunEffect.renderer.material.SetColor("_TintColor",new Color(0.5f,0.5f,0.5f,_factor * 0.35f));
				sunEffect.renderer.material.SetColor("_TintColor",new Color(0.5f,0.5f,0.5f,_factor * 0.35f));
			}
			else
			{
				camSunEffect.renderer.material.SetColor("_TintColor",new Color(0.5f,0.5f,0.5f,0));
				sunEffect.renderer.material.SetColor("_TintColor",new Color(1,1,1,0));
			}
		}
	}
}
