using UnityEngine;

/// <summary>
/// A menu is shown for the game state it was opened in. It slides in from below, runs on real time
/// (menus run while timeScale is 0), and deactivates itself once the state changes.
/// </summary>
public abstract class BaseMenuControl : MonoBehaviour {

	protected float menuDeltaTime;
	protected float animYOffset;

	private int menuState;
	private float lastRealTime;

	public abstract void StartMenu();
	public abstract void EnableMenu();
	public abstract void DisableMenu();
	public abstract void UpdateMenu();
	public abstract void GuiMenu();

	void Start () {
		StartMenu();
	}

	void OnEnable () {
		menuState = GameStates.CURRENT_GAME_STATE;
		animYOffset = 480f;
		lastRealTime = Time.realtimeSinceStartup;
		EnableMenu();
	}

	void OnDisable () {
		DisableMenu();
	}

	void Update () {
		menuDeltaTime = Time.realtimeSinceStartup - lastRealTime;
		lastRealTime = Time.realtimeSinceStartup;

		if (GameStates.CURRENT_GAME_STATE == menuState) {
			animYOffset = Mathf.Lerp(animYOffset, 0f, 10f * menuDeltaTime);
			UpdateMenu();
		} else {
			gameObject.SetActive(false);
		}
	}

	void OnGUI () {
		if (GameStates.CURRENT_GAME_STATE == menuState) {
			GuiMenu();
		}
	}
}
