/*
 * Loading screen for the race: Start applies the target game state, resets InGameStatics, picks a
 * random tip and loads GameScene, while Update spins the icon.
 */
using UnityEngine;

public class GameSceneLoading : MonoBehaviour {
	
	public Transform proccessIcon;
	
	public GUIText loadingText;
	public GUIText tipTitleText;
	public GUIText tipText;
	public string[] tipTexts;
	
	void Start () {
		GameData.CallAndroidMethodCurrentActivity("showBannerAd", "1");
       	Application.backgroundLoadingPriority = ThreadPriority.High;
		GameStates.CURRENT_GAME_STATE = GameData.TARGET_GAMESTATE;
		InGameStatics.reset();
		tipTitleText.fontSize = (int)(Gh.getX(50));
		loadingText.fontSize = (int)(Gh.getX(35));
		tipText.fontSize = (int)(Gh.getX(35));
		// Random.Range with ints excludes its upper bound, so tipTexts needs at least one entry.
		tipText.text = tipTexts[UnityEngine.Random.Range(0, tipTexts.Length)];
		Application.LoadLevel("GameScene");
	}
	
	void Update () {
		proccessIcon.Rotate(0, 100f, 0, Space.Self);
	}
}
