/*
 * Shows the wheel selection screen. Each update eases the stand tagged carStand to a local y angle
 * of 90 and checks the Android back key. Each GUI pass draws the credit total, five wheel toggles
 * and a Finish button. Both the back key and Finish return to the CUSTOMIZE state. The toggles
 * work through the PlayerCarGuiControl found in EnableMenu, which must run before GuiMenu.
 */
using UnityEngine;

public class SelectCarWheel : BaseMenuControl
{
    public Texture titleTexture;
    public Texture creditTexture;
    public GUIStyle label;
    public GUIStyle button;
    public GUIStyle wheel1Btn;
    public GUIStyle wheel2Btn;
    public GUIStyle wheel3Btn;
    public GUIStyle wheel4Btn;
    public GUIStyle wheel5Btn;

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
        // Targets 90 degrees rather than the 0 used on the color screen. LerpAngle takes the
        // shorter direction, and t = 8 * deltaTime closes about 13% of the gap per frame at 60
        // fps.
        carStand.localEulerAngles = new Vector3(carStand.localEulerAngles.x, Mathf.LerpAngle(carStand.localEulerAngles.y, 90f, 8f * Time.deltaTime), carStand.localEulerAngles.z);

        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            GameStates.CURRENT_GAME_STATE = GameStates.CUSTOMIZE;
        }
    }

    public override void GuiMenu()
    {
        GUI.DrawTexture(new Rect(Gh.getX(0), Gh.getY(0 + animYOffset), Gh.getX(300), Gh.getY(60)), titleTexture); 
        label.fontSize = (int)Gh.getX(50);
        GUI.Label(new Rect(Gh.getX(25), Gh.getY(30 + animYOffset), Gh.getX(0), Gh.getY(0)), "SELECT WHEEL", label);

        label.fontSize = (int)Gh.getX(25);
        label.alignment = TextAnchor.MiddleRight;
        GUI.Label(new Rect(Gh.getX(745), Gh.getY(20 + animYOffset), Gh.getX(0), Gh.getY(0)), GameData.GetCredit().ToString(), label);
        label.alignment = TextAnchor.MiddleLeft;
        GUI.DrawTexture(new Rect(Gh.getX(755), Gh.getY(10 + animYOffset), Gh.getX(26), Gh.getY(26)), creditTexture); 

        // The selected toggle returns true every pass, so SetWheel for the current index is called
        // again each time. The toggle heights use Gh.getX, like their widths, where the color
        // toggles use Gh.getY.
        if (GUI.Toggle(new Rect(Gh.getX(700), Gh.getY(60 + animYOffset), Gh.getX(64), Gh.getX(64)), playerCarGuiControl.playerCarDef.wheelIndex == 0, string.Empty, wheel1Btn))
        {
            playerCarGuiControl.SetWheel(0);
        }
        if (GUI.Toggle(new Rect(Gh.getX(700), Gh.getY(134 + animYOffset), Gh.getX(64), Gh.getX(64)), playerCarGuiControl.playerCarDef.wheelIndex == 1, string.Empty, wheel2Btn))
        {
            playerCarGuiControl.SetWheel(1);
        }
        if (GUI.Toggle(new Rect(Gh.getX(700), Gh.getY(208 + animYOffset), Gh.getX(64), Gh.getX(64)), playerCarGuiControl.playerCarDef.wheelIndex == 2, string.Empty, wheel3Btn))
        {
            playerCarGuiControl.SetWheel(2);
        }
        if (GUI.Toggle(new Rect(Gh.getX(700), Gh.getY(282 + animYOffset), Gh.getX(64), Gh.getX(64)), playerCarGuiControl.playerCarDef.wheelIndex == 3, string.Empty, wheel4Btn))
        {
            playerCarGuiControl.SetWheel(3);
        }
        if (GUI.Toggle(new Rect(Gh.getX(700), Gh.getY(356 + animYOffset), Gh.getX(64), Gh.getX(64)), playerCarGuiControl.playerCarDef.wheelIndex == 4, string.Empty, wheel5Btn))
        {
            playerCarGuiControl.SetWheel(4);
        }

        // Finish only changes the state. The chosen wheel is whatever the last SetWheel call set.
        if (GUI.Button(new Rect(Gh.getX(300), Gh.getY(410 + animYOffset), Gh.getX(175), Gh.getY(50)), "Finish", button))
        {
            GameStates.CURRENT_GAME_STATE = GameStates.CUSTOMIZE;
        }

    }
}
