/*
 * Runs the game-mode picker, where the player chooses one of four modes by tapping scene objects
 * and then moves on to game state 11. EnableMenu clears the choice each time the menu opens.
 * UpdateMenu refreshes the four best-score labels every frame and calls TapSelect, which handles
 * mouse and touch input in separate paths. TapSelect stores the pick in the private fields and
 * copies it into GameData.CurrentGameMode. GuiMenu draws the title and a Back button that returns
 * to the CUSTOMIZE state.
 */
using UnityEngine;

public class SelectGameMode : BaseMenuControl
{
    public override void StartMenu()
    {
    }

    public override void EnableMenu()
    {
        // Reset on every enable, so a pick from an earlier visit cannot advance the menu; ONE_WAY
        // is what GameData receives until a tap, because TapSelect writes the mode on each call.
        this.gameModeSelected = false;
        this.selectedGameMode = GameMode.ONE_WAY;
        this.button.fontSize = (int)Gh.getX(30f);
        this.texts.SetActive(true);
    }

    public override void DisableMenu()
    {
        if (this.texts)
        {
            this.texts.SetActive(false);
        }
    }

    public override void UpdateMenu()
    {
        // Titles and best scores are rewritten every frame, so score changes show without
        // re-enabling the menu; Score1 to Score4 fill the one-way, two-way, wrong-way and police
        // labels in that order.
        this.oneWayTitle.Text = "Your Best";
        this.oneWayScore.Text = GameData.Score1.ToString();
        this.twoWayTitle.Text = "Your Best";
        this.twoWayScore.Text = GameData.Score2.ToString();
        this.wrongWayTitle.Text = "Your Best";
        this.wrongWayScore.Text = GameData.Score3.ToString();
        this.policeTitle.Text = "Your Best";
        this.policeScore.Text = GameData.Score4.ToString();
        this.TapSelect();
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            GameStates.CURRENT_GAME_STATE = GameStates.CUSTOMIZE;
        }
    }

    private void TapSelect()
    {
        // A press casts a ray from the main camera and picks the mode by the name of the hit
        // object; a hit on any other object, or no hit, leaves the current choice as it is.
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit raycastHit;
            if (Physics.Raycast(ray, out raycastHit))
            {
                if (raycastHit.transform.name.Equals("oneway"))
                {
                    this.selectedGameMode = GameMode.ONE_WAY;
                    this.gameModeSelected = true;
                    GameData.trackEvent("gamemode", "select", "oneway", 1L);
                }
                else if (raycastHit.transform.name.Equals("twoway"))
                {
                    this.selectedGameMode = GameMode.TWO_WAY;
                    this.gameModeSelected = true;
                    GameData.trackEvent("gamemode", "select", "twoway", 1L);
                }
                else if (raycastHit.transform.name.Equals("wrongway"))
                {
                    this.selectedGameMode = GameMode.WRONG_WAY;
                    this.gameModeSelected = true;
                    GameData.trackEvent("gamemode", "select", "wrongway", 1L);
                }
                else if (raycastHit.transform.name.Equals("onewayPolice"))
                {
                    this.selectedGameMode = GameMode.POLICE;
                    this.gameModeSelected = true;
                    GameData.trackEvent("gamemode", "select", "police", 1L);
                }
            }
        }
        else if (Input.GetMouseButtonUp(0) && this.gameModeSelected)
        {
            // A release after a pick moves to game state 11; because this is an else-if, a press
            // and release reported in the same frame only selects.
            GameStates.CURRENT_GAME_STATE = 11;
        }
        // Touches are checked separately from the mouse branch with the same name-to-mode mapping,
        // and a touch ending after any pick also advances to state 11.
        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                Ray ray = Camera.main.ScreenPointToRay(touch.position);
                RaycastHit raycastHit;
                if (Physics.Raycast(ray, out raycastHit))
                {
                    if (raycastHit.transform.name.Equals("oneway"))
                    {
                        this.selectedGameMode = GameMode.ONE_WAY;
                        this.gameModeSelected = true;
                    }
                    else if (raycastHit.transform.name.Equals("twoway"))
                    {
                        this.selectedGameMode = GameMode.TWO_WAY;
                        this.gameModeSelected = true;
                    }
                    else if (raycastHit.transform.name.Equals("wrongway"))
                    {
                        this.selectedGameMode = GameMode.WRONG_WAY;
                        this.gameModeSelected = true;
                    }
                    else if (raycastHit.transform.name.Equals("onewayPolice"))
                    {
                        this.selectedGameMode = GameMode.POLICE;
                        this.gameModeSelected = true;
                    }
                }
            }
            else if (touch.phase == TouchPhase.Ended && this.gameModeSelected)
            {
                GameStates.CURRENT_GAME_STATE = 11;
            }
        }
        // Runs on every call, even with no input, so GameData holds the current pick from the
        // first frame after EnableMenu.
        GameData.CurrentGameMode = this.selectedGameMode;
    }

    public override void GuiMenu()
    {
        GUI.DrawTexture(new Rect(Gh.getX(0f), Gh.getY(0f + this.animYOffset), Gh.getX(300f), Gh.getY(60f)), this.titleTexture);
        this.label.fontSize = (int)Gh.getX(50f);
        GUI.Label(new Rect(Gh.getX(25f), Gh.getY(30f + this.animYOffset), Gh.getX(0f), Gh.getY(0f)), "GAME MODE", this.label);
        // Back here and Android Escape in UpdateMenu both return to CUSTOMIZE.
        if (GUI.Button(new Rect(Gh.getX(20f), Gh.getY(420f + this.animYOffset), Gh.getX(175f), Gh.getY(50f)), "Back", this.button))
        {
            GameStates.CURRENT_GAME_STATE = GameStates.CUSTOMIZE;
        }
    }

    public Texture titleTexture;

    public GUIStyle label;

    public GUIStyle button;

    public EasyFontTextMesh oneWayTitle;

    public EasyFontTextMesh oneWayScore;

    public EasyFontTextMesh twoWayTitle;

    public EasyFontTextMesh twoWayScore;

    public EasyFontTextMesh wrongWayTitle;

    public EasyFontTextMesh wrongWayScore;

    public EasyFontTextMesh policeTitle;

    public EasyFontTextMesh policeScore;

    public GameObject texts;

    private GameMode selectedGameMode;

    /// <summary>
    /// Set once any mode object is hit and not cleared inside TapSelect, so a later release
    /// anywhere still advances.
    /// </summary>
    private bool gameModeSelected;
}
