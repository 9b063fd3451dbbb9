/*
 * Moves an invisible spawner along the road ahead of the camera and drops rows of traffic as it
 * advances. In IN_GAME state, positionCorrection aligns it to the road side and ground and pushes
 * it forward, and then the game mode picks a generator. ONE_WAY, WRONG_WAY and POLICE share a
 * four-lane generator with a slalom pattern, while TWO_WAY times its right and left lanes
 * separately. Every vehicle goes through generateVehicle.
 */
using UnityEngine;

public class VehicleGenerator : MonoBehaviour {
	
	public GameObject[] vehiclePrefabs;
	public GameObject policePrefab;
	
	/// <summary>
	/// Values below -50 mean there is no baseline yet; the first sideways ray hit replaces it.
	/// </summary>
	private float initXDistance = -100f;
	private float initYDistance = 10f;
	
	public float distance = 150;
	
	/// <summary>
	/// z of the last spawned row; the _W copy serves the left lanes in two-way mode.
	/// </summary>
	private float lastZ = 0;
	private float lastZ_W = 0;
	
	private float sideOffset;
	
	
	/// <summary>
	/// A row spawns once the spawner has moved more than duration minus exDuration past lastZ:
	/// duration 100 and exDuration 40 give a row every 60 units while exDurationCount lasts.
	/// </summary>
	private float duration = 100;
	private float exDuration;
	
	private int exDurationCount;
	
	private float extraDuration = 30;
	
	
	
	private float durationW = 100;
	private float exDurationW;
	
	private int exDurationCountW;
	
	private float extraDurationW = 30;
	
	
	private int bigVehicleCnt = 0;

	private int oldVehicleIndex;
	
	private bool isSlalom = false;
	
	private float slalomLine = -2.35f;
	
	private int maxBigVehicleCount = 2;
	
	private int waitGenMaxCount;
	private int waitGenCount;
	private int genMaxCount;
	private int genCount;
	
	private bool isPoliceGenerated = false;
	
	void Start () {
		lastZ = transform.position.z;
		lastZ_W = transform.position.z;
		
		renderer.enabled = false;

		for (int i = 0; i < vehiclePrefabs.Length; i++) {
			ObjectPooling.Preload(vehiclePrefabs[i], 3);
		}	
	}
	
	void LateUpdate () {
		
		if (GameStates.CURRENT_GAME_STATE == GameStates.IN_GAME) {
			positionCorrection();
			switch (GameData.CurrentGameMode) {
				case GameMode.ONE_WAY:
					oneWayWrongWayGenerator();
				break;
				case GameMode.TWO_WAY:
					twoWayGenerator();
				break;
				case GameMode.WRONG_WAY:
					oneWayWrongWayGenerator();
				break;
				case GameMode.POLICE:
					oneWayWrongWayGenerator();
				break;
			}
		}
	}
	
	private void twoWayGenerator() {
		// Spacing grows as speed moves away from 175 in either direction: at 275 or 75 the
		// modifier is 1, adding 30 units.
		float modifier = Mathf.Max(0f, Mathf.Abs(Mathf.Round(PlayerCarControl.currentSpeed - 175f) )/100);
		// Pass 0 serves the right lanes 2.35 and 7.2, and pass 1 the left lanes, each with its own
		// timers.
		for (int i = 0; i < 2; i++) {
			if (i == 0) {
				if (transform.position.z - lastZ > duration - exDuration) {
					duration = UnityEngine.Random.Range(80f, 110f);
					extraDuration = UnityEngine.Random.Range(35f, 50f);
					
					duration += 30f * modifier;
					
					lastZ = transform.position.z;
					
					int rnd1 = UnityEngine.Random.Range(0, 5);
					maxBigVehicleCount = 2;
					bigVehicleCnt = 0;
					int vehicleCountToGenerate = 0;
					// Range(0, 5) gives 0–4, so one vehicle is spawned with chance 3/5 and two
					// with chance 2/5.
					if (rnd1 < 3) {
						vehicleCountToGenerate = 1;
					} else {
						vehicleCountToGenerate = 2;
					}
					int lastRnd = UnityEngine.Random.Range(0, 2);
					for (int k = 0; k < vehicleCountToGenerate; k++) {
						switch(lastRnd){
							case 0:
								if (i == 0) generateVehicle(7.2f);
								break;
							case 1:
								if (i == 0) generateVehicle(2.35f);
								break;
						}
						lastRnd++;
						if (lastRnd >= 2) {
							lastRnd = 0;
						}
					}
					
					if (exDuration > 0) {
						exDurationCount--;
						if (exDurationCount <= 0) {
							exDuration = 0;
						}
					} else {
						if (UnityEngine.Random.Range(0, 4) == 3) {
							exDurationCount = UnityEngine.Random.Range(3, 7);
							exDuration = extraDuration;
						}
					}
				}
			} else {
				if (transform.position.z - lastZ_W > durationW - exDurationW) {
					durationW = UnityEngine.Random.Range(80f, 110f);
					extraDurationW = UnityEngine.Random.Range(35f, 50f);
					
					durationW += 30f * modifier;
					
					lastZ_W = transform.position.z;
					
					int rnd1 = UnityEngine.Random.Range(0, 5);
					maxBigVehicleCount = 2;
					bool isWaitGen = false;
					
					if (waitGenMaxCount == 0) {
						waitGenMaxCount = UnityEngine.Random.Range(3, 7);
						waitGenCount = 0;
					}
					// Post-increment makes the comparison see the old count: with waitGenMaxCount
					// 3 and genMaxCount 5, three rows are skipped and six spawn, then both maxima
					// reset and the wait restarts.
					if (waitGenCount++ >= waitGenMaxCount) {
						if (genMaxCount == 0) {
							genMaxCount = UnityEngine.Random.Range(5, 10);
							genCount = 0;
						}
						isWaitGen = true;
						if (genCount++ >= genMaxCount) {
							waitGenMaxCount = 0;
							genMaxCount = 0;
						}
					}

					bigVehicleCnt = 0;
					int vehicleCountToGenerate = 0;
					if (rnd1 < 3) {
						vehicleCountToGenerate = 1;
					} else {
						vehicleCountToGenerate = 2;
					}
					int lastRnd = UnityEngine.Random.Range(0, 2);
					for (int k = 0; k < vehicleCountToGenerate; k++) {
						switch(lastRnd){
							case 0:
								if (isWaitGen) generateVehicle(-7.2f);
								break;
							case 1:
								if (isWaitGen) generateVehicle(-2.35f);
								break;
						}
						lastRnd++;
						if (lastRnd >= 2) {
							lastRnd = 0;
						}
					}

					if (exDurationW > 0) {
						exDurationCountW--;
						if (exDurationCountW <= 0) {
							exDurationW = 0;
						}
					} else {
						if (UnityEngine.Random.Range(0, 3) == 1) {
							exDurationCountW = UnityEngine.Random.Range(5, 10);
							exDurationW = extraDurationW;
						}
					}
				}
			}
		}
	}
	
	private void oneWayWrongWayGenerator() {
		if (transform.position.z - lastZ > duration - exDuration) {
			
			// Allows at most one police car per row.
			isPoliceGenerated = false;
			
			duration = UnityEngine.Random.Range(80f, 110f);
			
			if (isSlalom) {
				extraDuration = UnityEngine.Random.Range(30f, 40f);
			} else {
				extraDuration = UnityEngine.Random.Range(35f, 50f);
			}
			
			float modifier = Mathf.Max(0f, Mathf.Abs(Mathf.Round(PlayerCarControl.currentSpeed - 175f))/100f);
			
			duration += 30f * modifier;
			
			if (GameData.CurrentGameMode == GameMode.WRONG_WAY) {
				duration += 25f;
			}
			
			lastZ = transform.position.z;

			int rnd = UnityEngine.Random.Range(0, 5);
			
			if (GameData.CurrentGameMode == GameMode.POLICE) {
				rnd = 0;
			}

			maxBigVehicleCount = 2;

			if (!isSlalom) {
				bigVehicleCnt = 0;
				int vehicleCountToGenerate = 0;
				// Non-slalom counts: one vehicle with chance 1/5, two with 4/5 × 2/5 = 8/25, three
				// with 12/25; police mode always takes the one-vehicle branch.
				if (rnd == 0) {
					vehicleCountToGenerate = 1;
				} else {
					int rnd1 = UnityEngine.Random.Range(0, 5);
					if (rnd1 < 2) {
						vehicleCountToGenerate = 2;
					} else {
						vehicleCountToGenerate = 3;
					}
				}
				
				int lastRnd = UnityEngine.Random.Range(0, 4);
				
				// Lanes are taken in order from a random start and wrap: start 3 with three
				// vehicles gives 7.2, -7.2 and -2.35.
				for (int k = 0; k < vehicleCountToGenerate; k++) {
					switch(lastRnd){
						case 0:
							generateVehicle(-7.2f);
							break;
						case 1:
							generateVehicle(-2.35f);
							break;
						case 2:
							generateVehicle(2.35f);
							break;
						case 3:
							generateVehicle(7.2f);
							break;
					}
					lastRnd++;
					if (lastRnd >= 4) {
						lastRnd = 0;
					}
				}
			} else {
				// Slalom rows alternate sides with an inner lane, adding the outer lane on the
				// same side once InGameStatics.distance passes 5 outside police mode.
				slalomLine *= -1f;
				generateVehicle(slalomLine);
				if (InGameStatics.distance > 5f && GameData.CurrentGameMode != GameMode.POLICE) {
					generateVehicle(7.2f * Mathf.Sign(slalomLine));
				}
			}
			
			if (exDuration > 0) {
				exDurationCount--;
				if (exDurationCount <= 0) {
					exDuration = 0;
					isSlalom = false;
				}
			} else {
				// With no burst running, a 1-in-4 roll toggles slalom. Leaving slalom starts a 3–6
				// row burst using this row's extraDuration. Entering slalom starts a 5–9 row burst
				// at 1.5 times that, so 40 becomes 60. Slalom ends when the burst count runs out.
				if (UnityEngine.Random.Range(0, 4) == 3) {
					isSlalom = !isSlalom;
					if (!isSlalom) {
						exDurationCount = UnityEngine.Random.Range(3, 7);
						exDuration = extraDuration;
					} else {
						exDurationCount = UnityEngine.Random.Range(5, 10);
						exDuration = extraDuration * 1.5f;
					}
				}
				
			}
		}
	}
	
	/// <summary>
	/// Picks a random prefab and bumps it by one, wrapping to 0, if it repeats the previous pick
	/// before any swap. Indices 0 and 1 count as big: with maxBigVehicleCount 2, only the first
	/// since bigVehicleCnt was last reset is kept, and later ones are swapped for an index from 2
	/// up.
	/// </summary>
	private void generateVehicle(float xPos) {
		
		int index = UnityEngine.Random.Range(0, vehiclePrefabs.Length);
		
		if (index == oldVehicleIndex) {
			index++;
		}
		if (index >= vehiclePrefabs.Length) {
			index = 0;
		}
		oldVehicleIndex = index;

		if (index <= 1) {
			bigVehicleCnt++;
			if (bigVehicleCnt >= maxBigVehicleCount) {
				index = UnityEngine.Random.Range(2, vehiclePrefabs.Length);
			}
		}
		
		float turnBack = 0;
		
		// Two-way left lanes and all wrong-way traffic face backwards.
		if (GameData.CurrentGameMode == GameMode.TWO_WAY && xPos < 0) {
			turnBack = 180f;
		}
		if (GameData.CurrentGameMode == GameMode.WRONG_WAY) {
			turnBack = 180f;
		}
		if (GameData.CurrentGameMode == GameMode.POLICE) {
			// A police car replaces the vehicle only when none was made this row, fewer than two
			// exist, the whole part of distance is even and distance exceeds 5; it is
			// instantiated, not pooled.
			if (!isPoliceGenerated && PoliceControl.policeCount < 2 && (int)(InGameStatics.distance) % 2 == 0 && InGameStatics.distance > 5f) {
				isPoliceGenerated = true;
				Instantiate(policePrefab, new Vector3(transform.position.x + (sideOffset * 1.1f) + xPos, transform.position.y - 9.95f,
				transform.position.z), Quaternion.Euler(0, transform.localEulerAngles.y + turnBack, 0));
			} else {
				GameObject vehicle = ObjectPooling.Spawn(vehiclePrefabs[index], new Vector3(transform.position.x + (sideOffset * 1.1f) + xPos, transform.position.y - 9.95f,
				transform.position.z), Quaternion.Euler(0, transform.localEulerAngles.y + turnBack, 0));
				vehicle.GetComponent<VehicleControl>().setPosition(xPos);
			}
		} else {
			// Position is the spawner's world x plus 1.1 × sideOffset plus the lane offset, 9.95
			// below the spawner, at its z.
			GameObject vehicle = ObjectPooling.Spawn(vehiclePrefabs[index], new Vector3(transform.position.x + (sideOffset * 1.1f) + xPos, transform.position.y - 9.95f,
			transform.position.z), Quaternion.Euler(0, transform.localEulerAngles.y + turnBack, 0));
			vehicle.GetComponent<VehicleControl>().setPosition(xPos);
		}
	}

	/// <summary>
	/// The first ray hit to the right only records the baseline distance; later frames use the
	/// change from it as sideOffset.
	/// </summary>
	private void positionCorrection() {
		
		RaycastHit hit;
		if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.right), out hit)) {
				
			if (initXDistance < -50) {
				initXDistance = hit.distance;
				return;
			}
			sideOffset = hit.distance - initXDistance;

			
			// Zero when forward is parallel to the hit surface, since the normal is then at 90
			// degrees to it; rotating by the negative angle restores that alignment.
			float angle = Vector3.Angle (hit.normal, transform.TransformDirection(Vector3.forward)) - 90f;
			transform.Rotate(0, -angle, 0, Space.Self);
			
			Vector3 forward = transform.TransformDirection(Vector3.forward);
			
			// Never negative, so the spawner only moves forward: camera z 1000, distance 150 and
			// spawner z 1100 give diff 50, which moves it 3 units in a 0.02 s frame.
			float diff = Mathf.Max(0, CameraControl.currentZPos + distance - transform.position.z);
			
			transform.position += forward * (diff * 3 * Time.deltaTime);
			
			if (Physics.Raycast(transform.position, Vector3.down, out hit)) {
				transform.position = new Vector3(transform.position.x, hit.point.y + initYDistance, transform.position.z);
			}
		}
	}
}
