/*
 * Loading screen for the garage: Start applies the target game state and loads GarageScene, and
 * Update spins the icon each frame.
 */
using UnityEngine;

public class GarageSceneLoading : MonoBehaviour {
	
	public Transform proccessIcon;
	
	public GUIText loadingText;
	
	void Start () {
       	Application.backgroundLoadingPriority = ThreadPriority.High;
		GameStates.CURRENT_GAME_STATE = GameData.TARGET_GAMESTATE;
		Application.LoadLevel("GarageScene");
		loadingText.fontSize = (int)(Gh.getX(35));
	}
	
	void Update () {
		proccessIcon.Rotate(0, 100f, 0, Space.Self);
	}
}
