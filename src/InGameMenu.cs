/*
 * Drives the in-game heads-up display: each frame UpdateMenu reads static race state from
 * PlayerCarControl, InGameStatics and GameData and writes speed, distance, score, combo and
 * warning icons, while GuiMenu draws one-time help overlays with immediate-mode GUI. StartMenu
 * shifts the x positions of the HUD elements through Gh.getNormX and loads from PlayerPrefs which
 * help tips were already seen. The first-run driving tip pauses the game: GuiMenu raises
 * isTipHelpShowing, UpdateMenu then holds Time.timeScale at 0, and only the tip's Continue button
 * restores it and saves the flag. A white overlay fades out each frame and can be flashed again by
 * setting the static showWhiteBg.
 */
using UnityEngine;

public class InGameMenu : BaseMenuControl {

    public GameObject combo;

    public GameObject cameraBtn;
    public GameObject pauseBtn;

    /// <summary>
    /// Fully transparent white is the fade target for whiteBg, so lerping toward it lowers only the
    /// alpha.
    /// </summary>
    private Color whiteBgTranscolor = new Color( 1, 1, 1, 0 );

    public EasyFontTextMesh speedText;
    public EasyFontTextMesh speedTitleText;

    public EasyFontTextMesh distanceText;
    public EasyFontTextMesh distanceTitleText;

    public EasyFontTextMesh scoreText;
    public EasyFontTextMesh scoreTitleText;

    public EasyFontTextMesh comboText;
    public EasyFontTextMesh comboTitleText;

    public GUITexture wrongWayIcon;

    public GUITexture highSpeedIcon;

    public GUITexture whiteBg;

    public GUITexture mirrorBg;

    ButtonClickEvent cameraBtnEvent;
    ButtonClickEvent pauseEvent;

    public GameObject steeringModeTiltManuel;
    public GameObject steeringModeTiltAuto;

    public GameObject steeringModeTouchManuel;
    public GameObject steeringModeTouchAuto;

    public GameObject swipeModeTouchManuel;
    public GameObject swipeModeTouchAuto;

    public GameObject keyboardButtons;

    public Transform steer1;
    public Transform steer2;

    public GUIStyle leftHelpBtn;
    public GUIStyle rightHelpBtn;

    public GUIStyle tipLabelBg;
    public GUIStyle button;

    public GUIStyle tipLabel;

    /// <summary>
    /// This is a one-shot request shared through a static, so any code can set it to flash the
    /// white overlay to full opacity, and UpdateMenu clears it on the next frame.
    /// </summary>
    public static bool showWhiteBg = false;

    /// <summary>
    /// This is the persisted flag for the bonus tip, while isTipHelpShowing is true only while that
    /// tip is on screen and the game is frozen for it.
    /// </summary>
    private bool isTipHelpShowed;
    private bool isTipHelpShowing;

    private bool isAcceHelpShowed;
    private bool isBrakeHelpShowed;
    private bool isSteerHelpShowed;

    private bool isCamHelpShowed;
  
    /// <summary>
    /// This phase, in radians, drives the pulsing camera hint, and GuiMenu advances it by 2 per
    /// second of Time.deltaTime.
    /// </summary>
    private float tipAlpha = 1f;

    public Texture tipLabelBg2;

    /// <summary>
    /// This counts the seconds the camera hint has been drawn; past 12 the hint hides for this
    /// session without anything being saved to PlayerPrefs.
    /// </summary>
    private float camHelpTimeout = 0f;

    /// <summary>
    /// The wheel angle in degrees for swipe steering is kept between frames so it can ease back to
    /// centre.
    /// </summary>
    private float steerAngle = 0f;

    /// <summary>
    /// The previous frame's smoothed speed is the state of the low-pass filter in UpdateMenu.
    /// </summary>
    private float oldSpeed = 0f;

	// Use this for initialization
	public override void StartMenu () {
        if (GameData.CurrentGameMode == GameMode.POLICE)
        {
            mirrorBg.enabled = true;
        }
        else
        {
            mirrorBg.enabled = false;
        }

        // Only each element's x coordinate goes through Gh.getNormX, and y and z keep their scene
        // values; the current position is read, so running this again would adjust
        // already-adjusted values.
        speedText.transform.position = new Vector3(Gh.getNormX(speedText.transform.position.x), speedText.transform.position.y, speedText.transform.position.z);
        speedTitleText.transform.position = new Vector3(Gh.getNormX(speedTitleText.transform.position.x), speedTitleText.transform.position.y, speedTitleText.transform.position.z);

        distanceText.transform.position = new Vector3(Gh.getNormX(distanceText.transform.position.x), distanceText.transform.position.y, distanceText.transform.position.z);
        distanceTitleText.transform.position = new Vector3(Gh.getNormX(distanceTitleText.transform.position.x), distanceTitleText.transform.position.y, distanceTitleText.transform.position.z);
        
        scoreText.transform.position = new Vector3(Gh.getNormX(scoreText.transform.position.x), scoreText.transform.position.y, scoreText.transform.position.z);
        scoreTitleText.transform.position = new Vector3(Gh.getNormX(scoreTitleText.transform.position.x), scoreTitleText.transform.position.y, scoreTitleText.transform.position.z);

        combo.transform.position = new Vector3(Gh.getNormX(combo.transform.position.x), combo.transform.position.y, combo.transform.position.z);

        comboText.transform.position = new Vector3(Gh.getNormX(comboText.transform.position.x), comboText.transform.position.y, comboText.transform.position.z);
        comboTitleText.transform.position = new Vector3(Gh.getNormX(comboTitleText.transform.position.x), comboTitleText.transform.position.y, comboTitleText.transform.position.z);
        

        steer1.position = new Vector3(Gh.getNormX(steer1.position.x), steer1.position.y, steer1.position.z);
        steer2.position = new Vector3(Gh.getNormX(steer2.position.x), steer2.position.y, steer2.position.z);

        cameraBtnEvent = cameraBtn.GetComponent<ButtonClickEvent>();
        pauseEvent = pauseBtn.GetComponent<ButtonClickEvent>();

        // Any nonzero stored int counts as seen, and a missing key defaults to 0, so on first run
        // each flag starts false.
        isTipHelpShowed = PlayerPrefs.GetInt("isTipHelpShowed", 0) == 0 ? false : true;

        isAcceHelpShowed = PlayerPrefs.GetInt("isAcceHelpShowed", 0) == 0 ? false : true;
        isBrakeHelpShowed = PlayerPrefs.GetInt("isBrakeHelpShowed", 0) == 0 ? false : true;
        isSteerHelpShowed = PlayerPrefs.GetInt("isSteerHelpShowed", 0) == 0 ? false : true;

        isCamHelpShowed = PlayerPrefs.GetInt("isCamHelpShowed", 0) == 0 ? false : true;

        // The overlay starts fully opaque, so the HUD fades in from white as UpdateMenu lowers the
        // alpha.
        whiteBg.color = new Color(1,1,1,1);
	}

    public override void EnableMenu()
    {
        GameData.CallAndroidMethodCurrentActivity("showBannerAd", "0");

        speedTitleText.Text = "Speed";
        distanceTitleText.Text = "Distance";
        scoreTitleText.Text = "Score";
        comboTitleText.Text = "Combo";

        // The icon is reset on every enable, and UpdateMenu turns it back on from the wrong-way
        // state.
        wrongWayIcon.enabled = false;

        // Every steering-control layout is deactivated, then only the keyboard buttons are
        // switched on.
        steeringModeTiltManuel.SetActive( false);
        steeringModeTiltAuto.SetActive( false);
        steeringModeTouchManuel.SetActive( false);
        steeringModeTouchAuto.SetActive( false);
        swipeModeTouchManuel.SetActive( false);
        swipeModeTouchAuto.SetActive(false);
        keyboardButtons.SetActive( false);

        keyboardButtons.SetActive(true);

        // Font sizes and content offsets are set from Gh.getX and Gh.getY values each time the
        // menu is enabled.
        leftHelpBtn.fontSize = (int) Gh.getX(25);
        rightHelpBtn.fontSize = (int)Gh.getX(25);
        tipLabel.fontSize = (int) Gh.getX(22);

        leftHelpBtn.contentOffset = new Vector2(Gh.getX(-10), Gh.getY(1));
        rightHelpBtn.contentOffset = new Vector2(Gh.getX(10), Gh.getY(1));
        tipLabelBg.contentOffset = new Vector2(0, Gh.getY(-30));
        
        button.fontSize = (int)Gh.getX(25);
        tipLabelBg.fontSize = (int)Gh.getX(25);
    }

    public override void DisableMenu()
    {
        GameData.CallAndroidMethodCurrentActivity("showBannerAdDelayed", "1");
    }
	
	// Update is called once per frame
	public override void UpdateMenu () {

        // The flash request is consumed once here, so the lerp below starts fading from alpha 1.
        if (InGameMenu.showWhiteBg == true)
        {
            InGameMenu.showWhiteBg = false;
            this.whiteBg.color = new Color(1, 1, 1, 1);
        }

        // The fade is exponential: each frame alpha moves 3 × menuDeltaTime of the way to 0, so at
        // menuDeltaTime 0.02 an alpha of 1 becomes 0.94, then about 0.88.
        this.whiteBg.color = Color.Lerp(this.whiteBg.color, whiteBgTranscolor, 3 * menuDeltaTime);

        // Lerp never quite reaches 0, so the texture is switched off once alpha drops below 0.01.
        if (this.whiteBg.color.a < 0.01f)
        {
            whiteBg.enabled = false;
        }
        else {
            whiteBg.enabled = true;
        }

        // Time is frozen again every frame while the tip is up, because GuiMenu only sets the flag
        // and only the Continue button sets timeScale back to 1.
        if (isTipHelpShowing == true)
        {
            Time.timeScale = 0;
        }

        // A low-pass filtered speed, 90% old value and 10% new, so the
        // readout does not flicker. For example, old 100 and current 110 gives 101.
        float smoothedSpeed = (oldSpeed * 0.90f + PlayerCarControl.currentSpeed * 0.10f);
        oldSpeed = smoothedSpeed;

        comboTitleText.Text = "Combo";

        // A metricType of 0 shows kilometres and km/h directly, and 1 converts both distance and
        // speed with GameData.MPH_COEF; any other value leaves the previous texts unchanged.
        switch (GameData.metricType)
        {
            case 0: //metric 
                distanceText.Text = string.Format("{0:0.00} km", InGameStatics.distance);
                speedText.Text = Mathf.Round(smoothedSpeed).ToString() + " km/h";
                break;

            case 1: //imperial
                distanceText.Text = string.Format("{0:0.00} mi", InGameStatics.distance * GameData.MPH_COEF);
                speedText.Text = Mathf.Round(smoothedSpeed * GameData.MPH_COEF).ToString() + " mph";
                break;
        }

        scoreText.Text = InGameStatics.score+"";

        // The combo panel is visible only while closeOverTakeComboCount is positive, and the
        // activeSelf checks skip SetActive when the state already matches.
        if (InGameStatics.closeOverTakeComboCount > 0)
        {
            if (combo.activeSelf == false)
            {
                combo.SetActive( true);
            }

            comboText.Text = InGameStatics.closeOverTakeComboCount + "";
        }
        else {
            if (combo.activeSelf == true) combo.SetActive( false);
        }

        // The camera type cycles 0, 1, 2, 0, and a click also marks the camera hint as seen and
        // saves it. The pause button is checked only in frames where the camera button reports no
        // click.
        if (cameraBtnEvent.getIsClicked() == true)
        {
            GameData.CAMERA_TYPE++;

            if (GameData.CAMERA_TYPE > 2)
            {
                GameData.CAMERA_TYPE = 0;
            }

            isCamHelpShowed = true;
            PlayerPrefs.SetInt("isCamHelpShowed", 1);
            GameData.SaveGameData();
        }
        else 
            if (pauseEvent.getIsClicked() == true)
        {
            GameStates.CURRENT_GAME_STATE = GameStates.IN_GAME_PAUSE;
        }

        // The icon shows when the car is heading the wrong way, and for the whole of wrong-way
        // mode.
        if ((PlayerCarControl.IsInWrongWay == true) || (GameData.CurrentGameMode == GameMode.WRONG_WAY))
        {
            wrongWayIcon.enabled = true; 
        }
        else {
            wrongWayIcon.enabled = false; 
        }

	    // The check uses raw currentSpeed, not the smoothed value, so the icon reacts at once.
	    if (PlayerCarControl.currentSpeed >= GameData.HIGH_SPEED)
	    {
            highSpeedIcon.enabled = true; 
        }
        else {
            highSpeedIcon.enabled = false;
        }

        // In swipe mode, a nonzero input snaps the wheel to input × 40 degrees (an input of 0.5
        // gives 20), and zero input eases it back with a factor of 5 × Time.deltaTime.
        if (GameData.CurrentSteerMode == SteerMode.SWIPE)
        {
            if (Mathf.Abs(PlayerCarControl.steeringAngle) > 0)
            {
                steerAngle = PlayerCarControl.steeringAngle * 40;
            }
            else {
                steerAngle = Mathf.Lerp(steerAngle, PlayerCarControl.steeringAngle * 40, 5 * Time.deltaTime);

            }

            // Auto acceleration rotates steer1 and manual acceleration rotates steer2, turning
            // about z with the angle negated.
            switch ( GameData.CurrentAcceMode)
            {
                case AcceMode.AUTO:
                    steer1.localEulerAngles = Vector3.forward * (-steerAngle);
                    break;

                case AcceMode.MANUEL:
                    steer2.localEulerAngles = Vector3.forward * (-steerAngle);
                    break;
            }

        }

        // The Android back key pauses the game, the same as the pause button.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape) == true)
            {
                GameStates.CURRENT_GAME_STATE = GameStates.IN_GAME_PAUSE;
            }
        }
	}

    public override void GuiMenu()
    {
        // The hint's alpha is |sin(tipAlpha)| with a floor of 0.35, so it pulses about every 1.57
        // seconds; because it uses Time.deltaTime, both the pulse and the 12-second timeout stop
        // advancing while timeScale is 0.
        if (isCamHelpShowed == false)
        {
            tipAlpha += 2 * Time.deltaTime;
            GUI.color = new Color(1, 1, 1, Mathf.Max(0.35f, Mathf.Abs(Mathf.Sin(tipAlpha))));
            GUI.DrawTexture( new Rect( Gh.getX(135), Gh.getY(35), Gh.getX(250), Gh.getY(50)), tipLabelBg2);
            GUI.Label(new Rect(Gh.getX(125), Gh.getY(37), Gh.getX(250), Gh.getY(60)), "Touch To Change Camera Angle", tipLabel);
            GUI.color = new Color(1, 1, 1, 1);

            camHelpTimeout += Time.deltaTime;

            if (camHelpTimeout > 12f)
            {
                isCamHelpShowed = true;
            }
        }

        
        if ( isTipHelpShowed == false )
        {
            // The bonus tip waits until distance passes 0.1, which the metric readout shows as
            // 0.10 km, and drawing it sets the flag that makes UpdateMenu freeze time.
            if ( InGameStatics.distance > 0.1f )
            {
                isTipHelpShowing = true;
                
                GUI.Label(new Rect(Gh.getX(200), Gh.getY(150), Gh.getX(400), Gh.getY(150)), "Close takeover cars above high speed (150 km/s) to earn bonus credits", tipLabelBg);
                
                // Continue clears the showing flag, restores timeScale, and writes the seen flag
                // to disk at once with PlayerPrefs.Save.
                if (GUI.Button(new Rect(Gh.getX(325), Gh.getY(255), Gh.getX(150), Gh.getY(40)), "Continue", button))
                {
                    isTipHelpShowing = false;
                    isTipHelpShowed = true;
                    
                    Time.timeScale = 1;
                    PlayerPrefs.SetInt( "isTipHelpShowed", 1);
                    
                    PlayerPrefs.Save();
                }
            }
        }
    }

}
