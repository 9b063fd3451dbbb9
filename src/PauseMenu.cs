/*
 * Shows the pause screen: enabling it sets Time.timeScale to 0, and its buttons move GameStates to
 * settings or resume, or start a return to the garage scene. DisableMenu restores normal time only
 * when the next state does not keep the game frozen.
 */
using UnityEngine;

public class PauseMenu : BaseMenuControl {
	
	public GUIStyle label;
	public GUIStyle button;
	
	public Texture titleTexture;

    private bool isGotoMainMenu = false;
    private float delay = 0;

    public override void StartMenu() {
	
	}

    public override void EnableMenu()
    {


        button.fontSize = (int)Gh.getX(25);

        Time.timeScale = 0;
	}

    public override void DisableMenu()
    {
        // Resume runs its own frozen countdown and settings leads back here, so time stays at 0
        // for both.
        if (GameStates.CURRENT_GAME_STATE != GameStates.IN_RESUME && GameStates.CURRENT_GAME_STATE != GameStates.IN_SETTINGS)
        {

            Time.timeScale = 1;
        }
    }
	
	// Update is called once per frame
    public override void UpdateMenu()
    {
		
        if (isGotoMainMenu == true)
        {
            // The delay counts menuDeltaTime while time is frozen, and after 0.15 seconds the
            // loading scene opens with the garage as its target state.
            this.delay += this.menuDeltaTime;

            
            if (this.delay > 0.15f)
            {
                GameData.TARGET_GAMESTATE = GameStates.IN_GARAGE;
                Application.LoadLevel("GarageSceneLoading");
            }
            
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape) == true)
            {
                GameStates.CURRENT_GAME_STATE = GameStates.IN_RESUME;
            }
        }
	}

    public override void  GuiMenu ()
    {
		GUI.DrawTexture( new Rect ( Gh.getX( 0 ), Gh.getY( 0 + animYOffset ), Gh.getX( 300 ), Gh.getY( 60 )), titleTexture);
		
		label.fontSize = (int) Gh.getX( 50 );
		
        GUI.Label(new Rect(Gh.getX(25), Gh.getY(30 + animYOffset), Gh.getX(0), Gh.getY(0)), "PAUSED", label);

        if (GUI.Button(new Rect(Gh.getX(312), Gh.getY(200 + animYOffset), Gh.getX(175), Gh.getY(50)), "Main Menu", button))
        {
            // Pooled objects are cleared before the delayed scene change begins.
            ObjectPooling.ClearAll();

            this.isGotoMainMenu = true;
        }

		if ( GUI.Button( new Rect( Gh.getX( 312 ), Gh.getY( 270 + animYOffset ), Gh.getX( 175 ), Gh.getY( 50 )), "Settings", button ))
		{
			GameStates.CURRENT_GAME_STATE = GameStates.IN_SETTINGS;
            // PREV_GAME_STATE lets the settings screen come back to pause.
            GameStates.PREV_GAME_STATE = GameStates.IN_PAUSE;
		}
		
		if ( GUI.Button( new Rect( Gh.getX( 312 ), Gh.getY( 340 + animYOffset ), Gh.getX( 175 ), Gh.getY( 50 )), "Resume", button ))
		{
			GameStates.CURRENT_GAME_STATE = GameStates.IN_RESUME;
		}
		
    }
}
