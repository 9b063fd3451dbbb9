/*
 * Counts down 3, 2, 1, 0 in half-second steps with time frozen, then switches GameStates to
 * IN_GAME; DisableMenu restores timeScale to 1.
 */
using UnityEngine;

public class ResumeMenu : BaseMenuControl {
	
	public EasyFontTextMesh countText;
	public GUIStyle label;
	
	public Texture titleTexture;
	
	int countDownVal;
	float countDownDelay;
	
	public override void StartMenu () {
	
		
		
	}

    public override void EnableMenu()
    {	
		countDownDelay = 0;
		countDownVal = 3;
	}

    public override void DisableMenu()
    {
        Time.timeScale = 1;
	}
	
	// Update is called once per frame
    public override void UpdateMenu()
    {
		// Time is held at 0 every frame, so the count advances on menuDeltaTime, since
		// Time.deltaTime is 0 then.
		Time.timeScale = 0;
		
		countText.Text = countDownVal.ToString();
		
		countDownDelay += menuDeltaTime;
		
		if ( countDownDelay >= 0.5f )
		{
			countDownDelay = 0;
			countDownVal--;
		}
		
		// The text is set before the decrement, so -1 is never shown, and the switch comes 2
		// seconds after EnableMenu.
		if ( countDownVal < 0 )
		{
			GameStates.CURRENT_GAME_STATE = GameStates.IN_GAME;
		}
		
	}
	
	public override void GuiMenu() {

		GUI.DrawTexture( new Rect ( Gh.getX( 0 ), Gh.getY( 0 + animYOffset ), Gh.getX( 300 ), Gh.getY( 60 )), titleTexture);
		label.fontSize = (int) Gh.getX( 50 );
		
        GUI.Label(new Rect(Gh.getX(25), Gh.getY(30 + animYOffset), Gh.getX(0), Gh.getY(0)), "RESUMING", label);
	}
	
}
