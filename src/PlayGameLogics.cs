/*
 * Shows the menu for the current game state each frame. On game over, it plays a slow-motion
 * sequence before moving to the result state. Timing uses real time, so it keeps advancing while
 * Time.timeScale is near zero.
 */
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
		// Resets the baseline so the first delta after re-enabling excludes the time spent
		// disabled.
		oldMenuDeltaTime = Time.realtimeSinceStartup;
	}
	
	void Update () {
		menuDeltaTime = Time.realtimeSinceStartup - oldMenuDeltaTime;
		oldMenuDeltaTime = Time.realtimeSinceStartup;
		
		switch (GameStates.CURRENT_GAME_STATE) {
			case 6:
				GameStates.CURRENT_GAME_STATE = GameStates.IN_GAME;	
			break;
			case (int)GameOverState.GAMEOVER:
				gameoverSlowMotion();
			break;
			case (int)GameOverState.GAMEOVER_RESULT:
				if (!gameOverMenu.activeSelf) {
					gameOverMenu.SetActive(true);
				}
			break;
			case GameStates.IN_GAME:
				if (!inGameMenu.activeSelf) {
					inGameMenu.SetActive(true);
				}
			break;
			case GameStates.IN_PAUSE:
				if (!pauseMenu.activeSelf) {
					pauseMenu.SetActive(true);
				}
			break;
			case GameStates.IN_RESUME:
				if (!resumeMenu.activeSelf) {
					resumeMenu.SetActive(true);
				}
			break;
			case GameStates.IN_SETTINGS:
				if (!settingsMenu.activeSelf) {
					settingsMenu.SetActive(true);
				}
			break;
		}
	}
	
	/// <summary>
	/// Phase 0 eases timeScale toward 0 with blur on until it is at most 0.05. Phase 1 holds for
	/// 0.25 real seconds. Phase 2 eases back and snaps to 1 above 0.99. Phase 3 waits 2 seconds,
	/// then shows the result and plays the sound.
	/// </summary>
	private void gameoverSlowMotion() {
		goInterval += menuDeltaTime;
		switch (goState) {
			case 0:
				CameraControl.isMotionBlur = true;
				// At 0.016 s per frame each step keeps 92% of the scale, reaching 0.05 after about
				// 36 frames.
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
					GameStates.CURRENT_GAME_STATE = (int)GameOverState.GAMEOVER_RESULT;
					if (GameData.IsSound) {
        				audio.volume = GameData.SoundLevel;
						audio.Play();
					}
				}
			break;
		}
		// Scaling the physics step with timeScale keeps the number of physics steps per real
		// second constant, for example 0.01 at half speed.
		Time.fixedDeltaTime = 0.02f * Time.timeScale;
	}
}
