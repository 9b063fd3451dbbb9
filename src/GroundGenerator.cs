/*
 * Keeps three road pieces alive ahead of the player by spawning pooled prefabs of the selected
 * location in a fixed cycle. PlaceControl on each piece lowers the count as the piece falls behind
 * the camera, and Update refills it. Setting isResetLevel clears the pool, destroys vehicles and
 * restarts placement at the origin.
 */
using UnityEngine;

public class GroundGenerator : MonoBehaviour {
	
	public static string currentGroundName;
	
	public GameObject[] location1placesPrefab;
	public GameObject[] location2placesPrefab;
	public GameObject[] location3placesPrefab;
	
	private int placeIndex = 0;
	
	private Transform lastGround;
	
	private float zPosition;
	private float xPosition;
	
	private int currentGroundCount;
	private int repeatCount;
	
	private int lastRoadType;
	
	public static bool isResetLevel = false;
	
	private bool isPlaceIndexChanged = false;
	
	
	public int getGroundCount() {
		return currentGroundCount;
	}
	
	public void setGroundCount(int val) {
		currentGroundCount = val;
	}
	
	/// <summary>
	/// A SELECTED_LOCATION outside 0–2 gives null here and a count of 0 below.
	/// </summary>
	private GameObject getPlace(int i) {
		switch (GameData.SELECTED_LOCATION) {
			case 0:
				return location1placesPrefab[i];
			case 1:
				return location2placesPrefab[i];
			case 2:
				return location3placesPrefab[i];
		}
		return null;
	}
	private int getPlaceCount() {
		switch (GameData.SELECTED_LOCATION) {
			case 0:
				return location1placesPrefab.Length;
			case 1:
				return location2placesPrefab.Length;
			case 2:
				return location3placesPrefab.Length;
		}
		return 0;
	}

	void Start () {
		currentGroundName = "";
		repeatCount = 1;
		placeIndex = 0;
		lastGround = null;
		for (int i = 0; i < getPlaceCount(); i++) {
			ObjectPooling.Preload(getPlace(i), 1);
		}
	}
	
	void Update () {
		if (isResetLevel) {
			isResetLevel = false;
			isPlaceIndexChanged = false;
			ObjectPooling.ClearAll();
			GameObject[] vehiclesBehind = GameObject.FindGameObjectsWithTag("vehicle");
			for (int i = 0; i < vehiclesBehind.Length; i++) {
				GameObject.DestroyObject(vehiclesBehind[i]);
			}
			currentGroundCount = 0;
			lastGround = null;
			zPosition = 0;
			xPosition = 0;
			placeIndex = 0;
			// Returning here leaves spawning to the next frame, after the cleared state is in
			// place.
			return;
		}
		// generate new ground


		while(currentGroundCount < 3) {
			if (lastGround != null) {
				// Each piece sits 609 units past the previous one and is shifted 300 in x toward
				// the previous piece's turn: after a "Left" piece at x 0, the next goes to x -300.
				zPosition = lastGround.position.z + 609.0f;
				xPosition += 300f * lastRoadType;
			}

			GameObject newGround = ObjectPooling.Spawn(getPlace(placeIndex),
				new Vector3(xPosition, 0, zPosition),
				Quaternion.identity);
				
			// Spawn resets the rotation when it reuses a piece, so this half-turn does not build
			// up across reuses.
			newGround.transform.Rotate(new Vector3(0, 180, 0));

			if (newGround.name.Contains("Left")) {
				lastRoadType = -1;
			} else if (newGround.name.Contains("Right")) {
				lastRoadType = 1;
			} else {
				lastRoadType = 0;
			}
			bool isLeftRightRoadPiece = false;

			lastGround = newGround.transform;
			currentGroundName = newGround.name;
			
			if (isPlaceIndexChanged) {
				isPlaceIndexChanged = false;
			}
			
			currentGroundCount++;
			
			if (!isLeftRightRoadPiece) {
				// repeatCount is always set back to 1, so each prefab is placed once before the
				// next, wrapping to the first after the last.
				repeatCount--;
				if (repeatCount <= 0) {
					placeIndex++;
					
					repeatCount = 1;
					
					if (placeIndex >= getPlaceCount()) {
						placeIndex = 0;
					}
					isPlaceIndexChanged = true;
				}
			}
		}
	}
}
