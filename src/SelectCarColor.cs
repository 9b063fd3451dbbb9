/*
 * Shows the body color screen. Each update eases the stand tagged carStand to a local y angle of 0
 * and checks the Android back key. Each GUI pass draws the credit total, five color toggles and a
 * Finish button. Both the back key and Finish return to the CUSTOMIZE state. The toggles change
 * the car through the PlayerCarGuiControl found in EnableMenu, which must therefore run before
 * GuiMenu.
 */
using UnityEngine;

public class SelectCarColor : BaseMenuControl
{
    public Texture titleTexture;
    public Texture creditTexture;
    public GUIStyle label;
    public GUIStyle button;
    public GUIStyle redBtn;
    public GUIStyle blueBtn;
    public GUIStyle greenBtn;
    public GUIStyle grayBtn;
    public GUIStyle darkBtn;

    Transform carStand;
    PlayerCarGuiControl playerCarGuiControl;

    public override void StartMenu()
    {
        carStand = GameObject.FindGameObjectWithTag("carStand").transform;
    }

    public override void EnableMenu()
    {
        button.fontSize = (int)Gh.getX(30);
        // Looked up on each enable, so the reference follows whichever object is tagged Player at
        // that time.
        playerCarGuiControl = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerCarGuiControl>();
    }

    public override void DisableMenu()
    {
    }

    public override void UpdateMenu()
    {
        // LerpAngle takes the short way round 360, so from 350 degrees the stand turns up through
        // 360 to 0. With t = 8 * deltaTime it closes about 13% of the gap per frame at 60 fps.
        carStand.localEulerAngles = new Vector3(carStand.localEulerAngles.x, Mathf.LerpAngle(carStand.localEulerAngles.y, 0f, 8f * Time.deltaTime), carStand.localEulerAngles.z);

        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            GameStates.CURRENT_GAME_STATE = GameStates.CUSTOMIZE;
        }
    }

    public override void GuiMenu()
    {

        GUI.DrawTexture(new Rect(Gh.getX(0), Gh.getY(0 + animYOffset), Gh.getX(300), Gh.getY(60)), titleTexture); 
        label.fontSize = (int)Gh.getX(50);
        GUI.Label(new Rect(Gh.getX(25), Gh.getY(30 + animYOffset), Gh.getX(0), Gh.getY(0)), "SELECT COLOR", label);

        label.fontSize = (int)Gh.getX(25);
        label.alignment = TextAnchor.MiddleRight;
        GUI.Label(new Rect(Gh.getX(745), Gh.getY(20 + animYOffset), Gh.getX(0), Gh.getY(0)), GameData.GetCredit().ToString(), label);
        label.alignment = TextAnchor.MiddleLeft;
        GUI.DrawTexture(new Rect(Gh.getX(755), Gh.getY(10 + animYOffset), Gh.getX(26), Gh.getY(26)), creditTexture); 


        // A toggle returns true while its color is selected, so SetBodyColor for the current index
        // is called again every pass. A click on another toggle switches bodyColorIndex. Indices
        // run red 0, green 1, blue 2, dark 3, gray 4, top to bottom.
        if (GUI.Toggle(new Rect(Gh.getX(700), Gh.getY(60 + animYOffset), Gh.getX(64), Gh.getY(64)), playerCarGuiControl.playerCarDef.bodyColorIndex == 0, string.Empty, redBtn))
        {
            playerCarGuiControl.SetBodyColor(0);
        }
        if (GUI.Toggle(new Rect(Gh.getX(700), Gh.getY(134 + animYOffset), Gh.getX(64), Gh.getY(64)), playerCarGuiControl.playerCarDef.bodyColorIndex == 1, string.Empty, greenBtn))
        {
            playerCarGuiControl.SetBodyColor(1);
        }
        if (GUI.Toggle(new Rect(Gh.getX(700), Gh.getY(204 + animYOffset), Gh.getX(64), Gh.getY(64)), playerCarGuiControl.playerCarDef.bodyColorIndex == 2, string.Empty, blueBtn))
        {
            playerCarGuiControl.SetBodyColor(2);
        }
        if (GUI.Toggle(new Rect(Gh.getX(700), Gh.getY(278 + animYOffset), Gh.getX(64), Gh.getY(64)), playerCarGuiControl.playerCarDef.bodyColorIndex == 3, string.Empty, darkBtn))
        {
            playerCarGuiControl.SetBodyColor(3);
        }
        if (GUI.Toggle(new Rect(Gh.getX(700), Gh.getY(352 + animYOffset), Gh.getX(64), Gh.getY(64)), playerCarGuiControl.playerCarDef.bodyColorIndex == 4, string.Empty, grayBtn))
        {
            playerCarGuiControl.SetBodyColor(4);
        }

        if (GUI.Button(new Rect(Gh.getX(300), Gh.getY(410 + animYOffset), Gh.getX(175), Gh.getY(50)), "Finish", button))
        {
            GameStates.CURRENT_GAME_STATE = GameStates.CUSTOMIZE;
        }
    }

}
