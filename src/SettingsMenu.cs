/*
 * Shows the settings screen, which edits GameData flags and levels in place and saves them when
 * the player leaves through Finish or Android Escape. GuiMenu draws either the main controls or,
 * while a confirmation is pending, only the graphics-quality dialog drawn by doGfxDialogWindow.
 * Raising quality to HIGH has to pass through that dialog, while lowering it applies at once.
 * EnableMenu sizes the styles and subscribes to GooglePlusHelper.OnFirstLogin, and DisableMenu
 * unsubscribes. On that event the four best scores are reported to leaderboards.
 */
using UnityEngine;

public class SettingsMenu : BaseMenuControl
{
    public override void StartMenu()
    {
        // Computed once here; GUI.Window returns the possibly moved rect, which is stored back, so
        // the window keeps its position between frames.
        this.dialogWindowRect = new Rect(Gh.getX(200f), Gh.getY(75f), Gh.getX(445f), Gh.getY(300f));
    }

    public override void EnableMenu()
    {
        this.button.fontSize = (int)Gh.getX(30f);
        this.settingsButton.fontSize = (int)Gh.getX(25f);
        this.googleBtn.fontSize = (int)Gh.getX(25f);
        this.facebookBtn.fontSize = (int)Gh.getX(25f);
        this.SliderSkin.horizontalSlider.fixedHeight = (int)Gh.getY(40f);
        this.SliderSkin.horizontalSliderThumb.fixedWidth = (int)Gh.getX(44f);
        this.SliderSkin.horizontalSliderThumb.fixedHeight = (int)Gh.getX(44f);
        // Added on enable and removed in DisableMenu; keeping the pair balanced stops the handler
        // from being added more than once across repeated visits.
        GooglePlusHelper.OnFirstLogin += this.onFirstLoginCallback;
    }

    public override void DisableMenu()
    {
        GooglePlusHelper.OnFirstLogin -= this.onFirstLoginCallback;
    }

    public override void UpdateMenu()
    {
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape saves before leaving, as Finish does, and returns to whichever state opened
            // the settings.
            GameData.SaveGameData();
            GameStates.CURRENT_GAME_STATE = GameStates.PREV_GAME_STATE;
        }
    }

    public override void GuiMenu()
    {
        // While the dialog is up, only the window is drawn, so the main controls cannot be
        // clicked.
        if (this.isShowDialogWindow)
        {
            this.dialogWindowRect = GUI.Window(0, this.dialogWindowRect, this.doGfxDialogWindow, string.Empty, new GUIStyle());
        }
        else
        {
            GUI.DrawTexture(new Rect(Gh.getX(0f), Gh.getY(0f + this.animYOffset), Gh.getX(300f), Gh.getY(60f)), this.titleTexture);
            this.label.fontSize = (int)Gh.getX(50f);
            GUI.Label(new Rect(Gh.getX(25f), Gh.getY(30f + this.animYOffset), Gh.getX(0f), Gh.getY(0f)), "SETTINGS", this.label);
            // label is one shared style that this method rewrites in stages (50 for the title, 25
            // bold and centred for headings, later 20 italic and 25 bold-italic, left-aligned);
            // each block depends on the settings made just before it.
            this.label.fontSize = (int)Gh.getX(25f);
            this.label.fontStyle = FontStyle.Bold;
            this.label.alignment = TextAnchor.MiddleCenter;
            GUI.Label(new Rect(Gh.getX(260f), Gh.getY(100f + this.animYOffset), Gh.getX(0f), Gh.getY(0f)), "ACCELERATION", this.label);
            // The caption shows the current acceleration mode, and a click switches between MANUEL
            // and AUTO.
            if (GUI.Button(new Rect(Gh.getX(190f), Gh.getY(120f + this.animYOffset), Gh.getX(150f), Gh.getY(40f)), (GameData.CurrentAcceMode != AcceMode.MANUEL) ? "AUTO" : "MANUEL", this.settingsButton))
            {
                if (GameData.CurrentAcceMode == AcceMode.MANUEL)
                {
                    GameData.CurrentAcceMode = AcceMode.AUTO;
                }
                else
                {
                    GameData.CurrentAcceMode = AcceMode.MANUEL;
                }
            }
            GUI.Label(new Rect(Gh.getX(460f), Gh.getY(100f + this.animYOffset), Gh.getX(0f), Gh.getY(0f)), "MUSIC", this.label);
            // The ON/OFF buttons flip GameData flags directly; these changes are saved only by
            // Finish or Escape.
            if (GUI.Button(new Rect(Gh.getX(425f), Gh.getY(120f + this.animYOffset), Gh.getX(70f), Gh.getY(40f)), (!GameData.IsMusic) ? "OFF" : "ON", this.settingsButton))
            {
                GameData.IsMusic = !GameData.IsMusic;
            }
            GUI.Label(new Rect(Gh.getX(460f), Gh.getY(200f + this.animYOffset), Gh.getX(0f), Gh.getY(0f)), "SOUND", this.label);
            if (GUI.Button(new Rect(Gh.getX(425f), Gh.getY(220f + this.animYOffset), Gh.getX(70f), Gh.getY(40f)), (!GameData.IsSound) ? "OFF" : "ON", this.settingsButton))
            {
                GameData.IsSound = !GameData.IsSound;
            }
            GUI.Label(new Rect(Gh.getX(100f), Gh.getY(200f + this.animYOffset), Gh.getX(0f), Gh.getY(0f)), "GFX QUALITY", this.label);
            // When opened from pause the quality button is greyed and its click ignored below,
            // so quality cannot change there.
            if (GameStates.PREV_GAME_STATE == GameStates.IN_PAUSE)
            {
                this.settingsButton.normal.textColor = new Color(0.5f, 0.5f, 0.5f);
                this.settingsButton.active.textColor = new Color(0.5f, 0.5f, 0.5f);
                this.settingsButton.hover.textColor = new Color(0.5f, 0.5f, 0.5f);
            }
            // Switching to HIGH opens the confirmation dialog instead of applying it; switching
            // back to NORMAL applies quality level 0 at once.
            if (GUI.Button(new Rect(Gh.getX(25f), Gh.getY(220f + this.animYOffset), Gh.getX(150f), Gh.getY(40f)), (GameData.CurrentGfxQuality != GfxQuality.NORMAL) ? "HIGH" : "NORMAL", this.settingsButton))
            {
                if (GameStates.PREV_GAME_STATE != GameStates.IN_PAUSE)
                {
                    if (GameData.CurrentGfxQuality == GfxQuality.NORMAL)
                    {
                        this.dialogTitle = "Alert!";
                        this.dialogText = "Enhancing the graphics may decrease performance.\n Do you want to continue?";
                        this.isShowDialogWindow = true;
                    }
                    else
                    {
                        GameData.CurrentGfxQuality = GfxQuality.NORMAL;
                        QualitySettings.SetQualityLevel(0);
                    }
                }
            }
            // Colours go back to white right after the quality button, so the later buttons
            // sharing settingsButton do not inherit the pause grey.
            this.settingsButton.normal.textColor = new Color(1f, 1f, 1f);
            this.settingsButton.active.textColor = this.settingsButton.normal.textColor;
            this.settingsButton.hover.textColor = this.settingsButton.normal.textColor;
            GUI.Label(new Rect(Gh.getX(260f), Gh.getY(200f + this.animYOffset), Gh.getX(0f), Gh.getY(0f)), "METRIC", this.label);
            // metricType 0 shows METER and any other value shows MILE; a click sets 0 to 1 and any
            // other value to 0.
            if (GUI.Button(new Rect(Gh.getX(190f), Gh.getY(220f + this.animYOffset), Gh.getX(150f), Gh.getY(40f)), (GameData.metricType != 0) ? "MILE" : "METER", this.settingsButton))
            {
                if (GameData.metricType == 0)
                {
                    GameData.metricType = 1;
                }
                else
                {
                    GameData.metricType = 0;
                }
            }
            GUI.Label(new Rect(Gh.getX(260f), Gh.getY(300f + this.animYOffset), Gh.getX(0f), Gh.getY(0f)), "FACEBOOK", this.label);
            if (GUI.Button(new Rect(Gh.getX(190f), Gh.getY(320f + this.animYOffset), Gh.getX(150f), Gh.getY(40f)), (!GameData.isFacebookEnabled) ? "SIGN IN" : "SIGN OUT", this.facebookBtn))
            {
                // Sign-out clears the flag and saves at once; sign-in only calls Init on the
                // helper, and this method never sets isFacebookEnabled to true.
                if (GameData.isFacebookEnabled)
                {
                    GameData.isFacebookEnabled = false;
                    GameData.SaveGameData();
                }
                else
                {
                    FacebookHelper.getInstance().Init();
                }
            }
            this.label.fontSize = (int)Gh.getX(20f);
            this.label.fontStyle = FontStyle.Italic;
            this.label.alignment = TextAnchor.MiddleLeft;
            GUI.Label(new Rect(Gh.getX(15f), Gh.getY(370f + this.animYOffset), Gh.getX(0f), Gh.getY(0f)), "*We will never post anything on your wall without your permission.", this.label);
            this.label.fontSize = (int)Gh.getX(25f);
            this.label.fontStyle = FontStyle.BoldAndItalic;
            this.label.alignment = TextAnchor.MiddleLeft;
            // The assigned skin stays in effect for the rest of this GUI pass, so the sliders
            // below use the fixed sizes set in EnableMenu.
            GUI.skin = this.SliderSkin;
            // A fill bar up to 160 units wide is drawn under each slider, scaled by the level, so
            // MusicLevel 0.5 gives a width of 80; the slider returns a value limited to 0 to 1.
            GUI.DrawTexture(new Rect(Gh.getX(527f), Gh.getY(123f + this.animYOffset), Gh.getX(160f * GameData.MusicLevel), Gh.getY(35f)), this.sliderBgTexture);
            GameData.MusicLevel = GUI.HorizontalSlider(new Rect(Gh.getX(505f), Gh.getY(120f + this.animYOffset), Gh.getX(200f), Gh.getY(60f)), GameData.MusicLevel, 0f, 1f);
            GUI.DrawTexture(new Rect(Gh.getX(527f), Gh.getY(223f + this.animYOffset), Gh.getX(160f * GameData.SoundLevel), Gh.getY(35f)), this.sliderBgTexture);
            GameData.SoundLevel = GUI.HorizontalSlider(new Rect(Gh.getX(505f), Gh.getY(220f + this.animYOffset), Gh.getX(200f), Gh.getY(60f)), GameData.SoundLevel, 0f, 1f);
            if (GUI.Button(new Rect(Gh.getX(300f), Gh.getY(410f + this.animYOffset), Gh.getX(175f), Gh.getY(50f)), "Finish", this.button))
            {
                GameData.SaveGameData();
                GameStates.CURRENT_GAME_STATE = GameStates.PREV_GAME_STATE;
            }
        }
    }

    /// <summary>
    /// Ignores isShow and sends all four best scores to their leaderboards, with no completion
    /// callback.
    /// </summary>
    private void onFirstLoginCallback(bool isShow)
    {
        Social.ReportScore(GameData.Score1, "LEADERBOARD_ID_ONE_WAY", null);
        Social.ReportScore(GameData.Score2, "LEADERBOARD_ID_TWO_WAY", null);
        Social.ReportScore(GameData.Score3, "LEADERBOARD_ID_WRONG_WAY", null);
        Social.ReportScore(GameData.Score4, "LEADERBOARD_ID_POLICE", null);
    }

    private void doGfxDialogWindow(int windowID)
    {
        GUI.DrawTexture(new Rect(Gh.getX(0f), Gh.getY(0f), Gh.getX(410f), Gh.getY(300f)), this.windowBg);
        this.label.alignment = TextAnchor.MiddleCenter;
        this.label.fontSize = (int)Gh.getX(50f);
        this.label.fontStyle = FontStyle.Bold;
        GUI.Label(new Rect(Gh.getX(150f), Gh.getY(50f), Gh.getX(100f), Gh.getY(50f)), this.dialogTitle, this.label);
        this.label.fontSize = (int)Gh.getX(30f);
        this.label.fontStyle = FontStyle.Normal;
        GUI.Label(new Rect(Gh.getX(150f), Gh.getY(110f), Gh.getX(100f), Gh.getY(50f)), this.dialogText, this.label);
        // button's font size is saved and restored at the end, so the 20 used inside the dialog
        // does not carry over to Finish, which EnableMenu sized to 30.
        int fontSize = this.button.fontSize;
        this.button.fontSize = (int)Gh.getX(20f);
        // Continue applies HIGH with quality level 1 and closes the dialog; Cancel only closes it,
        // leaving quality at NORMAL.
        if (GUI.Button(new Rect(Gh.getX(40f), Gh.getY(220f), Gh.getX(150f), Gh.getY(40f)), "Continue", this.button))
        {
            this.isShowDialogWindow = false;
            GameData.CurrentGfxQuality = GfxQuality.HIGH;
            QualitySettings.SetQualityLevel(1);
        }
        if (GUI.Button(new Rect(Gh.getX(220f), Gh.getY(220f), Gh.getX(150f), Gh.getY(40f)), "Cancel", this.button))
        {
            this.isShowDialogWindow = false;
        }
        this.button.fontSize = fontSize;
    }

    public Texture titleTexture;

    public Texture sliderBgTexture;

    public Texture windowBg;

    public GUIStyle label;

    public GUIStyle button;

    public GUIStyle settingsButton;

    public GUIStyle googleBtn;

    public GUIStyle facebookBtn;

    public GUISkin SliderSkin;

    private Rect dialogWindowRect;

    /// <summary>
    /// When true, GuiMenu draws only the quality dialog; it is set by the quality button and
    /// cleared by Continue or Cancel.
    /// </summary>
    private bool isShowDialogWindow;

    private string dialogText = string.Empty;

    private string dialogTitle = string.Empty;
}
