/*
 * Lets the player choose one of three locations by tapping scene objects, then starts the game
 * through the loading scene. EnableMenu clears the choice and the one-shot latch. On each frame
 * UpdateMenu calls TapSelect. A press picks a location index, and the first release after that
 * stores the index in GameData, advances the music counter and loads "GameSceneLoading". GuiMenu
 * draws the title and a Back button that returns to the TRACK state.
 */
using UnityEngine;

public class SelectPlace : BaseMenuControl
{
    public override void StartMenu()
    {
    }

    public override void EnableMenu()
    {
        this.button.fontSize = (int)Gh.getX(30f);
        // -1 means no location is chosen, and releases are ignored until a press hits place1,
        // place2 or place3.
        this.selectedPlace = -1;
        this.isPlaceClicked = false;
    }

    public override void DisableMenu()
    {
    }

    public override void UpdateMenu()
    {
        this.TapSelect();
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            GameStates.CURRENT_GAME_STATE = GameStates.TRACK;
        }
    }

    private void TapSelect()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Each new press clears the latch, so that press's release can start a load again.
            this.isPlaceClicked = false;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit raycastHit;
            if (Physics.Raycast(ray, out raycastHit))
            {
                // Object names place1 to place3 map to indices 0 to 2, which are stored in
                // GameData.SELECTED_LOCATION on release.
                if (raycastHit.transform.name.Equals("place1"))
                {
                    this.selectedPlace = 0;
                }
                else if (raycastHit.transform.name.Equals("place2"))
                {
                    this.selectedPlace = 1;
                }
                else if (raycastHit.transform.name.Equals("place3"))
                {
                    this.selectedPlace = 2;
                }
            }
        }
        else if (Input.GetMouseButtonUp(0) && this.selectedPlace >= 0 && !this.isPlaceClicked)
        {
            // The latch is set first, so further release events in this menu cannot repeat the
            // load before the scene changes.
            this.isPlaceClicked = true;
            // musicCount cycles through 1 and 2: from 2 it becomes 3, which is over 2, so it
            // resets to 1; from 0 it becomes 1.
            CameraControl.musicCount++;
            if (CameraControl.musicCount > 2)
            {
                CameraControl.musicCount = 1;
            }
            // Location and target state 6 are written to GameData before the scene load is
            // requested.
            GameData.SELECTED_LOCATION = this.selectedPlace;
            GameData.TARGET_GAMESTATE = 6;
            Application.LoadLevel("GameSceneLoading");
            GameData.trackEvent("game", "play", "frommainmenu", 1L);
        }
        // The touch path repeats the mouse logic and also records an analytics event for each
        // place picked; its release branch runs the same load sequence.
        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                this.isPlaceClicked = false;
                Ray ray = Camera.main.ScreenPointToRay(touch.position);
                RaycastHit raycastHit;
                if (Physics.Raycast(ray, out raycastHit))
                {
                    if (raycastHit.transform.name.Equals("place1"))
                    {
                        this.selectedPlace = 0;
                        GameData.trackEvent("gamelocation", "select", "place1", 1L);
                    }
                    else if (raycastHit.transform.name.Equals("place2"))
                    {
                        this.selectedPlace = 1;
                        GameData.trackEvent("gamelocation", "select", "place2", 1L);
                    }
                    else if (raycastHit.transform.name.Equals("place3"))
                    {
                        this.selectedPlace = 2;
                        GameData.trackEvent("gamelocation", "select", "place3", 1L);
                    }
                }
            }
            else if (touch.phase == TouchPhase.Ended && this.selectedPlace >= 0 && !this.isPlaceClicked)
            {
                this.isPlaceClicked = true;
                CameraControl.musicCount++;
                if (CameraControl.musicCount > 2)
                {
                    CameraControl.musicCount = 1;
                }
                GameData.SELECTED_LOCATION = this.selectedPlace;
                GameData.TARGET_GAMESTATE = 6;
                Application.LoadLevel("GameSceneLoading");
                GameData.trackEvent("game", "play", "frommainmenu", 1L);
            }
        }
    }

    public override void GuiMenu()
    {
        GUI.DrawTexture(new Rect(Gh.getX(0f), Gh.getY(0f + this.animYOffset), Gh.getX(300f), Gh.getY(60f)), this.titleTexture);
        this.label.fontSize = (int)Gh.getX(50f);
        GUI.Label(new Rect(Gh.getX(25f), Gh.getY(30f + this.animYOffset), Gh.getX(0f), Gh.getY(0f)), "LOCATIONS", this.label);
        if (GUI.Button(new Rect(Gh.getX(20f), Gh.getY(410f + this.animYOffset), Gh.getX(175f), Gh.getY(50f)), "Back", this.button))
        {
            // Back here and Android Escape in UpdateMenu both return to TRACK.
            GameStates.CURRENT_GAME_STATE = GameStates.TRACK;
        }
    }

    public Texture titleTexture;

    public GUIStyle label;

    public GUIStyle button;

    private bool isPlaceClicked;

    private int selectedPlace = -1;
}
