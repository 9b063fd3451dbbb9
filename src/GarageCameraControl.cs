/*
 * Each frame, swaps the car on the stand whenever GameData's current car index differs from the
 * one shown, then switches on the menu object for the current game state. Start must load the
 * saved data and find the object tagged carStand before the first Update, and Unity runs Start
 * before Update. Menus are only ever switched on here, never off.
 */
using UnityEngine;

/// <summary>
/// Garage camera: loads the saved data, keeps the chosen car on the stand and opens the menu of the
/// current game state.
/// </summary>
public class GarageCameraControl : MonoBehaviour {

	public const int PLAYERCAR_LENGTH = 10;

	public GameObject[] garageCarPrefabs;

	public GameObject mainMenu;
	public GameObject selectCar;
	public GameObject selectCarWheel;
	public GameObject selectCarColor;
	public GameObject upgradeCar;
	public GameObject selectGameMode;
	public GameObject settingsMenu;
	public GameObject selectPlace;

	private Transform carStand;
	private GameObject currentCar;
	/// <summary>
	/// -1 matches no prefab index, so the first Update always spawns a car.
	/// </summary>
	private int currentCarIndex = -1;

	void Start () {
		GameData.LoadGameData();
		carStand = GameObject.FindGameObjectWithTag("carStand").transform;
	}

	void Update () {
		if (currentCarIndex != GameData.CURRENT_CAR_INDEX) {
			if (currentCar) {
				Destroy(currentCar);
			}
			currentCarIndex = GameData.CURRENT_CAR_INDEX;
			currentCar = Instantiate(garageCarPrefabs[currentCarIndex], carStand.position, carStand.rotation) as GameObject;
			// Parented to the stand so the car moves and turns with it.
			currentCar.transform.parent = carStand;
		}

		switch (GameStates.CURRENT_GAME_STATE) {
			case GameStates.IN_MAIN_MENU:
				showMenu(mainMenu);
			break;
			case GameStates.CUSTOMIZE:
				showMenu(selectCar);
			break;
			case GameStates.WHEEL:
				showMenu(selectCarWheel);
			break;
			case GameStates.COLOR:
				showMenu(selectCarColor);
			break;
			case GameStates.UPGRADE:
				showMenu(upgradeCar);
			break;
			case GameStates.TRACK:
				showMenu(selectGameMode);
			break;
			case GameStates.IN_SETTINGS:
				showMenu(settingsMenu);
			break;
			case 11:
				showMenu(selectPlace);
			break;
		}
	}

	private void showMenu(GameObject menu) {
		if (!menu.activeSelf) {
			menu.SetActive(true);
		}
	}
}
