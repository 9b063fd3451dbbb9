/*
 * Shows the title screen: it draws the logo and the buttons that move GameStates to the garage or
 * to settings, and on Android it maps the back key to a native close dialog. While enabled it
 * listens for GooglePlusHelper.OnFirstLogin, then reports the four stored scores and opens a
 * Social UI.
 */
using UnityEngine;

public class MainMenu : BaseMenuControl {

	public Texture logoTexture;
	
	public GUIStyle button;
    public GUIStyle leaderboardBtn;
    public GUIStyle achBtn;

    public GUIStyle googleBtn;
    public GUIStyle appStoreBtn;

    /// <summary>
    /// The flag is static, so the helper's Init runs at most once per process, even when this menu
    /// is created again.
    /// </summary>
    private static bool isFbInit = false;

    /// <summary>
    /// This value selects what onFirstLoginCallback opens after reporting scores: 0 opens the
    /// leaderboard UI, 1 opens achievements, and any other value opens nothing.
    /// </summary>
    int socialRedirect = 0;

	// Use this for initialization
    public override void StartMenu()
    {
        if (GameData.isFacebookEnabled == true)
        {
            if (isFbInit == false)
            {
                isFbInit = true;

                FacebookHelper.getInstance().Init();
            }
        }
    }

    public override void EnableMenu()
    {
        GameData.CallAndroidMethodCurrentActivity("showBannerAd", "0");

        button.fontSize = (int)Gh.getX(30);

        // The handler is added here and removed in DisableMenu, so it is registered once per
        // enable and does not fire while the menu is hidden.
        GooglePlusHelper.OnFirstLogin += onFirstLoginCallback;
    }

    public override void DisableMenu()
    {
        GooglePlusHelper.OnFirstLogin -= onFirstLoginCallback;
    }

    void onFirstLoginCallback( bool isShow )
    {

        // Each mode's score goes to its own leaderboard id, with Score1 to Score4 going to police,
        // passenger, taxi and wrong way.
        Social.ReportScore(GameData.Score1, "LEADERBOARD_ID_POLICE", null);

        Social.ReportScore(GameData.Score2, "LEADERBOARD_ID_PASSENGER", null);

        Social.ReportScore(GameData.Score3, "LEADERBOARD_ID_TAXI", null);

        Social.ReportScore(GameData.Score4, "LEADERBOARD_ID_WRONG_WAY", null);

        if (socialRedirect == 0)
        {
            Social.ShowLeaderboardUI();
        } else if (socialRedirect == 1)
        {
            Social.ShowAchievementsUI();
        }
    }
	
	// Update is called once per frame
	public override void UpdateMenu () {

        if (Application.platform == RuntimePlatform.Android)
        {
            if ( Input.GetKeyDown( KeyCode.Escape) == true)
            {
                quitApplicationAndroid();
            }
        }
	}
	
	public override void GuiMenu () {
		
		
		GUI.DrawTexture( new Rect ( Gh.getX( 100 ), Gh.getY(20+ animYOffset), Gh.getX( 300 ), Gh.getY( 150 )), logoTexture);

		if ( GUI.Button( new Rect( Gh.getX( 100 ), Gh.getY( 220 + animYOffset), Gh.getX( 175 ), Gh.getY( 50 )), "Start", button ))
		{
			GameStates.CURRENT_GAME_STATE = GameStates.IN_GARAGE;
		}
		
		if ( GUI.Button( new Rect( Gh.getX( 100 ), Gh.getY( 280 + animYOffset), Gh.getX( 175 ), Gh.getY( 50 )), "Settings", button ))
		{
			GameStates.CURRENT_GAME_STATE = GameStates.IN_SETTINGS;
            // The caller is recorded so that settings can return to the main menu.
            GameStates.PREV_GAME_STATE = GameStates.IN_MAIN_MENU;
		}

        if (GUI.Button(new Rect(Gh.getX(525), Gh.getY(35+ animYOffset), Gh.getX(110), Gh.getY(50)), "", googleBtn))
        {
        }

        if (GUI.Button(new Rect(Gh.getX(660), Gh.getY(35+ animYOffset), Gh.getX(110), Gh.getY(50)), "", appStoreBtn))
        {
        }
    }

    private void quitApplicationAndroid( )
    {
        GameData.CallAndroidMethodCurrentActivity("showCloseDialog", string.Empty);
    }
}
