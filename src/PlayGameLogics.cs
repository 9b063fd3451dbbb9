using UnityEngine;

public class PlayGameLogics : MonoBehaviour {
	
	public GameObject gameOverMenu;
	public GameObject inGameMenu;
	public GameObject pauseMenu;
	public GameObject resumeMenu;
	public GameObject settingsMenu;
	
	private int goState;
	private float goInterval;
	
	private float menuDeltaTime;
	private float oldMenuDeltaTime;

	void Start () {
		oldMenuDeltaTime = Time.realtimeSinceStartup;
	}
	
	public void OnEnable () {
		oldMenuDeltaTime = Time.realtimeSinceStartup;
	}
	
	void Update () {
		menuDeltaTime = Time.realtimeSinceStartup - oldMenuDeltaTime;
		oldMenuDeltaTime = Time.realtimeSinceStartup;
		
		switch (GameStates.CURRENT_GAME_STATE) {
			case 6:
				GameStates.CURRENT_GAME_STATE = 7;	
			break;
			case 9:
				gameoverSlowMotion();
			break;
			case 12:
				if (!gameOverMenu.activeSelf) {
					gameOverMenu.SetActive(true);
				}
			break;
			case 7:
				if (!inGameMenu.activeSelf) {
					inGameMenu.SetActive(true);
				}
			break;
			case 13:
				if (!pauseMenu.activeSelf) {
					pauseMenu.SetActive(true);
				}
			break;
			case 8:
				if (!resumeMenu.activeSelf) {
					resumeMenu.SetActive(true);
				}
			break;
			case 10:
				if (!settingsMenu.activeSelf) {
					settingsMenu.SetActive(true);
				}
			break;
		}
	}
	
	private void gameoverSlowMotion() {
		goInterval += menuDeltaTime;
		switch (goState) {
			case 0:
				CameraControl.isMotionBlur = true;
				Time.timeScale = Mathf.Lerp(Time.timeScale, 0, 5.0f * menuDeltaTime);
				if (Time.timeScale <= 0.05f) {
					goState = 1;
					goInterval = 0f;
				}
			break;
			case 1:
				if (goInterval >= 0.25f) {
					goState = 2;	
				}
			break;
			case 2:
				CameraControl.isMotionBlur = false;
				Time.timeScale = Mathf.Lerp(Time.timeScale, 1, 5.0f * menuDeltaTime);
				if (Time.timeScale > 0.99f) {
					goInterval = 0f;
					Time.timeScale = 1f;
					goState = 3;
				}
			break;
			case 3:
				if (goInterval >= 2f) {
					goInterval = 0f;
					GameStates.CURRENT_GAME_STATE = 12;
					if (GameData.IsSound) {
        				audio.volume = GameData.SoundLevel;
						audio.Play();
					}
				}
			break;
		}
		Time.fixedDeltaTime = 0.02f * Time.timeScale;
	}
}
