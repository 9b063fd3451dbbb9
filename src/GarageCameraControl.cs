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
			currentCar.transform.parent = carStand;
		}

		switch (GameStates.CURRENT_GAME_STATE) {
			case 0:
				showMenu(mainMenu);
			break;
			case 1:
				showMenu(selectCar);
			break;
			case 2:
				showMenu(selectCarWheel);
			break;
			case 3:
				showMenu(selectCarColor);
			break;
			case 4:
				showMenu(upgradeCar);
			break;
			case 5:
				showMenu(selectGameMode);
			break;
			case 10:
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
