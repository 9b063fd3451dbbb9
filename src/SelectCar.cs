/*
 * Runs the car selection screen, with GameData.CURRENT_CAR_INDEX as the shared selection. Each
 * UpdateMenu reads the current car definition from the object tagged Player, handles the back key,
 * the A/D keys and drag input, and spins the stand tagged carStand. Each GuiMenu pass draws either
 * one of two modal windows or the main screen. Owned cars, and car index 0, get buttons that
 * switch GameStates.CURRENT_GAME_STATE. Other cars get a price button that spends credit through
 * buyCar. StartMenu must run before UpdateMenu, because carStand is only looked up there.
 */
using UnityEngine;

public class SelectCar : BaseMenuControl
{
    public Texture titleTexture;
    public Texture procBarBg;
    public Texture procBarActive;
    public Texture creditTexture;
    public Texture windowBg;

    public Texture newTexture;
    public Texture credit2xTexure;
    public Texture credit3xTexture;
    public Texture credit4xTexture;

    public GUIStyle label;
    public GUIStyle button;
    public GUIStyle buy2Button;
    public GUIStyle leftArrowBtn;
    public GUIStyle rightArrowBtn;
    public GUIStyle buyButton;
    public GUIStyle buyButtonBg;
	public GUIStyle fbLikeButton;

    /// <summary>
    /// Set once in StartMenu from the object tagged carStand; UpdateMenu rotates it every frame.
    /// </summary>
    Transform carStand;
    /// <summary>
    /// Filled by buyCar and shown by both window functions, so whichever window opens next shows
    /// the last text written here.
    /// </summary>
    string dialogText = string.Empty;
    string dialogTitle = string.Empty;
    /// <summary>
    /// Built in StartMenu and replaced each pass by the rect GUI.Window returns.
    /// </summary>
    Rect dialogWindowRect;
    Rect buyDialogWindowRect;
    /// <summary>
    /// GuiMenu tests isShowDialogWindow first, so if both flags were set the buy window would only
    /// appear after the plain dialog is closed.
    /// </summary>
    bool isShowDialogWindow = false;
    bool isShowBuyDialogWindow = false;

    /// <summary>
    /// Mirrors the PlayerPrefs key isFbLiked: a stored 0, or no key at all, gives false, and any
    /// other value gives true.
    /// </summary>
    bool isFbLiked;

    /// <summary>
    /// Refetched every UpdateMenu from the PlayerCarGuiControl on the Player-tagged object; GuiMenu
    /// and buyCar use this cached reference.
    /// </summary>
    PlayerCarDef playerCarDef;
    /// <summary>
    /// When true, the next resume from pause grants credit and opens the dialog; OnApplicationPause
    /// clears it, so the grant happens once per set.
    /// </summary>
    bool isShowDialogOnResume = false;

    /// <summary>
    /// Horizontal drag amount per frame, in the units of touch or mouse deltas. rotateCarStand sets
    /// it and UpdateMenu eases it back toward zero.
    /// </summary>
    float velocityX = 0f;
    bool isMouseDown = false;

    /// <summary>
    /// Kept between frames so the drag delta is the movement since the previous frame.
    /// </summary>
    Vector2 currentMousePosition = Vector2.zero;
    Vector2 deltaPosition = Vector2.zero;
    Vector2 lastMousePosition = Vector2.zero;

    public override void StartMenu()
    {
        carStand = GameObject.FindGameObjectWithTag("carStand").transform;
        dialogWindowRect = new Rect(Gh.getX(200), Gh.getY(75), Gh.getX(445), Gh.getY(300));
        buyDialogWindowRect = new Rect(Gh.getX(200), Gh.getY(50), Gh.getX(445), Gh.getY(390));
    }

    public override void EnableMenu()
    {
        GameData.CallAndroidMethodCurrentActivity("showBannerAd", "0");

        buyButton.contentOffset = new Vector2(Gh.getX(-20.0f), Gh.getX(-2.0f));
        buy2Button.fontSize = (int)Gh.getX(25);

        // Clears drag state so a spin left over from an earlier visit does not carry on when the
        // menu reopens.
        isMouseDown = false;
        velocityX = 0f;

        if (PlayerPrefs.GetInt("isFbLiked", 0) == 0)
        {
            isFbLiked = false;
        }
        else
        {
            isFbLiked = true;
        }
    }

    /// <summary>
    /// Same reset as EnableMenu, so leaving mid-drag does not leave the mouse counted as held.
    /// </summary>
    public override void DisableMenu()
    {
        isMouseDown = false;
        velocityX = 0f;
    }

    public override void UpdateMenu()
    {
        playerCarDef = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerCarGuiControl>().playerCarDef;

        // The back key closes the topmost layer first: the buy window, then the dialog, and only
        // with neither open does it return to the title state.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            if (isShowBuyDialogWindow)
            {
                isShowBuyDialogWindow = false;
            }
            else if (isShowDialogWindow)
            {
                isShowDialogWindow = false;
            }
            else
            {
                GameStates.CURRENT_GAME_STATE = GameStates.TITLE;
            }
            
        }

        // The A/D keys step the selection within 0..PLAYERCAR_LENGTH-1, using the same bounds as
        // the arrow buttons in GuiMenu, and each step is saved at once.
        if (GameData.CURRENT_CAR_INDEX > 0 && Input.GetKeyDown(KeyCode.A))
        {
            GameData.CURRENT_CAR_INDEX--;
            GameData.SaveGameData();
        }

        if (GameData.CURRENT_CAR_INDEX < GarageCameraControl.PLAYERCAR_LENGTH - 1 && Input.GetKeyDown(KeyCode.D))
        {
            GameData.CURRENT_CAR_INDEX++;
            GameData.SaveGameData();
        }

        rotateCarStand();
        // A drag of 0.01 or less counts as none, and the stand then idles at 25 degrees per second
        // about its local z axis. Otherwise its local y angle follows the drag.
        if (Mathf.Abs(velocityX) <= 0.01f)
        {
            carStand.Rotate(0f, 0f, 25f * Time.smoothDeltaTime, Space.Self);   
        }
        else
        {
            // A positive velocityX lowers the y angle by 150 times the Gh.ScnToNormX result. This
            // is applied every frame until velocityX decays.
            carStand.localEulerAngles = new Vector3(carStand.localEulerAngles.x, carStand.localEulerAngles.y - Gh.ScnToNormX(velocityX) * 150f, carStand.localEulerAngles.z);    
        }

        // Eases toward zero at rate 3 per second. At 60 fps about 95% is kept each frame, so a
        // flick of 100 falls below 0.01 after roughly 180 frames (about 3 s). After that the idle
        // spin resumes. While the mouse is held, rotateCarStand overwrites this value every frame,
        // so holding still sets it to 0 at once.
        velocityX = Mathf.Lerp(velocityX, 0f, 3f * Time.deltaTime);
    }

    /// <summary>
    /// Takes velocityX from the first touch in frames where that touch moved. It also takes it from
    /// the mouse movement since the last frame while button 0 is held. The mouse step runs last, so
    /// its value wins when both apply.
    /// </summary>
    private void rotateCarStand()
    {

        if (Input.touchCount > 0)
        {
            Touch touch = Input.touches[0];
    
            if ( touch.phase == TouchPhase.Moved)
            {
                deltaPosition = touch.deltaPosition;
                velocityX = deltaPosition.x;
            }
        }

        if (Input.GetMouseButtonDown(0))
        {
            isMouseDown = true;
            // Seeding lastMousePosition on press makes the first held frame's delta zero instead
            // of a jump from a stale position.
            currentMousePosition = Input.mousePosition;

            lastMousePosition = currentMousePosition;
        }

        if (Input.GetMouseButtonUp(0))
        {
            isMouseDown = false;
        }

        if (isMouseDown)
        {
            currentMousePosition = Input.mousePosition;

            deltaPosition = currentMousePosition - lastMousePosition;
            lastMousePosition = currentMousePosition;
            velocityX = deltaPosition.x;
        }
    }


    /// <summary>
    /// Both windows use ID 0. The if/else chain means only one of them, or the main screen, is
    /// drawn in any pass.
    /// </summary>
    public override void GuiMenu()
    {
        if (isShowDialogWindow)
        {
            dialogWindowRect = GUI.Window(0, dialogWindowRect, doDialogWindow, string.Empty, new GUIStyle());
        }
        else if (isShowBuyDialogWindow)
        {
            buyDialogWindowRect = GUI.Window(0, buyDialogWindowRect, doBuyDialogWindow, string.Empty, new GUIStyle());
        }
        else
        {
            GUI.DrawTexture(new Rect(Gh.getX(0), Gh.getY(0 + animYOffset), Gh.getX(300), Gh.getY(60)), titleTexture); 
            // label is one shared style, also changed by the dialog functions, so each block sets
            // the size, style and alignment it needs before drawing.
            label.fontSize = (int)Gh.getX(50);
            label.fontStyle = FontStyle.BoldAndItalic;
            GUI.Label(new Rect(Gh.getX(25), Gh.getY(30 + animYOffset), Gh.getX(0), Gh.getY(0)), "SELECT CAR", label);

            label.fontSize = (int)Gh.getX(25);
            label.alignment = TextAnchor.MiddleRight;
            label.fontStyle = FontStyle.Normal;
            GUI.Label(new Rect(Gh.getX(745), Gh.getY(25 + animYOffset), Gh.getX(0), Gh.getY(0)), GameData.GetCredit().ToString(), label);
            label.alignment = TextAnchor.MiddleLeft;
            GUI.DrawTexture(new Rect(Gh.getX(755), Gh.getY(15 + animYOffset), Gh.getX(26), Gh.getY(26)), creditTexture); 

            // Each arrow is drawn only when a step in its direction stays in range, so the index
            // cannot leave 0..PLAYERCAR_LENGTH-1 through them.
            if (GameData.CURRENT_CAR_INDEX > 0)
            {

                if (GUI.Button(new Rect(Gh.getX(20), Gh.getY(200 + animYOffset), Gh.getX(100), Gh.getX(100)), string.Empty, leftArrowBtn))
                {
                    GameData.CURRENT_CAR_INDEX--;
                    GameData.SaveGameData();
                }    
            }
            
            if (GameData.CURRENT_CAR_INDEX < GarageCameraControl.PLAYERCAR_LENGTH - 1)
            {

                if (GUI.Button(new Rect(Gh.getX(685), Gh.getY(200 + animYOffset), Gh.getX(100), Gh.getX(100)), string.Empty, rightArrowBtn))
                {
                    GameData.CURRENT_CAR_INDEX++;
                    GameData.SaveGameData();
                }    
            }

            // Car index 0 counts as owned even when isBuyed is false, so it always offers
            // customizing and racing. Any other unowned car shows the purchase controls instead.
            if (playerCarDef.isBuyed || playerCarDef.carIndex == 0)
            {

                button.fontSize = (int)Gh.getX(25);
                if (GUI.Button(new Rect(Gh.getX(180), Gh.getY(80 + animYOffset), Gh.getX(150), Gh.getY(40)), "Wheels", button))
                {
                    GameStates.CURRENT_GAME_STATE = GameStates.WHEEL;
                }
                if (GUI.Button(new Rect(Gh.getX(340), Gh.getY(80 + animYOffset), Gh.getX(150), Gh.getY(40)), "Body Color", button))
                {
                    GameStates.CURRENT_GAME_STATE = GameStates.COLOR;
                }
                if (GUI.Button(new Rect(Gh.getX(500), Gh.getY(80 + animYOffset), Gh.getX(150), Gh.getY(40)), "Upgrades", button))
                {
                    GameStates.CURRENT_GAME_STATE = GameStates.UPGRADE;
                }
                button.fontSize = (int)Gh.getX(30);
                if (GUI.Button(new Rect(Gh.getX(620), Gh.getY(420 + animYOffset), Gh.getX(175), Gh.getY(50)), "Race", button))
                {
                    GameStates.CURRENT_GAME_STATE = GameStates.TRACK;
                }


            }
            else
            {
                
                // The large background button and the price button both call buyCar, so a click on
                // either part of the price badge tries the purchase.
                if (GUI.Button(new Rect(Gh.getX(315), Gh.getY(80 + animYOffset), Gh.getX(170), Gh.getY(170)), string.Empty, buyButtonBg))
                {
                    buyCar();
                }

                buyButton.fontSize = (int)Gh.getX(38);
                if (GUI.Button(new Rect(Gh.getX(330), Gh.getY(165 + animYOffset), Gh.getX(140), Gh.getY(50)), playerCarDef.price.ToString(), buyButton))
                {
                    buyCar();
                }
                GUI.DrawTexture(new Rect(Gh.getX(425), Gh.getY(170 + animYOffset), Gh.getX(41), Gh.getY(41)), creditTexture); 

                if (playerCarDef.isNew)
                {
                    GUI.DrawTexture(new Rect(Gh.getX(280), Gh.getY(70 + animYOffset), Gh.getX(64), Gh.getY(64)), newTexture); 
                }

            }

            button.fontSize = (int)Gh.getX(30);
            if (GUI.Button(new Rect(Gh.getX(20), Gh.getY(420 + animYOffset), Gh.getX(175), Gh.getY(50)), "Back", button))
            {
                GameStates.CURRENT_GAME_STATE = GameStates.TITLE;
            }
            
            // Each bar value is the base stat plus its upgrade. The active bar is 155 * value wide
            // before Gh.getX, so 0.5 + 0.2 gives 108.5. The full 155-wide procBarBg is drawn after
            // it, on top.
            float speed = playerCarDef.speed + playerCarDef.acceUpgrade;
            float brake = playerCarDef.brake + playerCarDef.wheelbrakeUpgrade;
            float maneuver = playerCarDef.maneuver + playerCarDef.maneuverUpgrade;

            label.fontSize = (int)Gh.getX(16);
            label.alignment = TextAnchor.MiddleRight;
            GUI.Label(new Rect(Gh.getX(330), Gh.getY(405 + animYOffset), Gh.getX(0), Gh.getY(0)), "Speed", label);
            GUI.DrawTexture(new Rect(Gh.getX(340), Gh.getY(400 + animYOffset), Gh.getX(155 * speed), Gh.getY(15)), procBarActive);
            GUI.DrawTexture(new Rect(Gh.getX(340), Gh.getY(400 + animYOffset), Gh.getX(155), Gh.getY(15)), procBarBg);

            GUI.Label(new Rect(Gh.getX(330), Gh.getY(425 + animYOffset), Gh.getX(0), Gh.getY(0)), "Break", label);
            GUI.DrawTexture(new Rect(Gh.getX(340), Gh.getY(420 + animYOffset), Gh.getX(155 * brake), Gh.getY(15)), procBarActive);
            GUI.DrawTexture(new Rect(Gh.getX(340), Gh.getY(420 + animYOffset), Gh.getX(155), Gh.getY(15)), procBarBg);

            GUI.Label(new Rect(Gh.getX(330), Gh.getY(445 + animYOffset), Gh.getX(0), Gh.getY(0)), "Maneuver", label);
            GUI.DrawTexture(new Rect(Gh.getX(340), Gh.getY(440 + animYOffset), Gh.getX(155 * maneuver), Gh.getY(15)), procBarActive);
            GUI.DrawTexture(new Rect(Gh.getX(340), Gh.getY(440 + animYOffset), Gh.getX(155), Gh.getY(15)), procBarBg);
            label.alignment = TextAnchor.MiddleLeft;
        }
    }

    /// <summary>
    /// Unity calls this with false on resume. If isShowDialogOnResume is set, it adds 5000 to
    /// EarnedCredit and stores isFbLiked = 1. It then saves and opens the dialog window showing
    /// whatever dialogTitle and dialogText currently hold.
    /// </summary>
    public void OnApplicationPause(bool paused)
    {
        if (!paused)
        {
            if (isShowDialogOnResume)
            {
                isFbLiked = true;
                GameData.EarnedCredit += 5000;
                PlayerPrefs.SetInt("isFbLiked", 1);
                GameData.SaveGameData();
                isShowDialogOnResume = false;
                isShowDialogWindow = true;
            }
        }
    }

    /// <summary>
    /// GUI.Window callback, so its rects are relative to dialogWindowRect. Continue only clears the
    /// flag, and the window is gone from the next GUI pass.
    /// </summary>
    void doDialogWindow(int windowID)
    {
        GUI.DrawTexture(new Rect(Gh.getX(0), Gh.getY(0), Gh.getX(410), Gh.getY(300)), windowBg); 

        label.alignment = TextAnchor.MiddleCenter;
        label.fontSize = (int)Gh.getX(50);
        label.fontStyle = FontStyle.Bold;
        GUI.Label(new Rect(Gh.getX(150), Gh.getY(50), Gh.getX(100), Gh.getY(50)), dialogTitle, label);

        label.fontSize = (int)Gh.getX(30);
        label.fontStyle = FontStyle.Normal;
        GUI.Label(new Rect(Gh.getX(150), Gh.getY(110), Gh.getX(100), Gh.getY(50)), dialogText, label);

        if (GUI.Button(new Rect(Gh.getX(115), Gh.getY(220), Gh.getX(175), Gh.getY(50)), "Continue", button))
        {
            isShowDialogWindow = false;
        }
    }

    /// <summary>
    /// Each BUY button closes the window and passes its own product id to the buyCoin platform
    /// call. This method neither waits for nor reads any purchase result.
    /// </summary>
    void doBuyDialogWindow(int windowID)
    {
        GUI.DrawTexture(new Rect(Gh.getX(0), Gh.getY(0), Gh.getX(410), Gh.getY(390)), windowBg); 

        label.alignment = TextAnchor.MiddleCenter;
        label.fontSize = (int)Gh.getX(50);
        label.fontStyle = FontStyle.Bold;
        GUI.Label(new Rect(Gh.getX(150), Gh.getY(20), Gh.getX(100), Gh.getY(50)), dialogTitle, label);
        label.fontSize = (int)Gh.getX(30);
        label.fontStyle = FontStyle.Normal;
        GUI.Label(new Rect(Gh.getX(150), Gh.getY(75), Gh.getX(100), Gh.getY(50)), dialogText, label);


        GUI.DrawTexture(new Rect(Gh.getX(25), Gh.getY(140), Gh.getX(32), Gh.getY(32)), creditTexture); 
        GUI.DrawTexture(new Rect(Gh.getX(15), Gh.getY(170), Gh.getX(50), Gh.getY(50)), credit2xTexure); 
        GUI.DrawTexture(new Rect(Gh.getX(15), Gh.getY(210), Gh.getX(50), Gh.getY(50)), credit3xTexture); 
        GUI.DrawTexture(new Rect(Gh.getX(15), Gh.getY(250), Gh.getX(50), Gh.getY(50)), credit4xTexture); 

        GUI.Label(new Rect(Gh.getX(115), Gh.getY(130), Gh.getX(100), Gh.getY(50)), "25.000 CREDIT + AD FREE", label);
        GUI.Label(new Rect(Gh.getX(115), Gh.getY(170), Gh.getX(100), Gh.getY(50)), "60.000 CREDIT + AD FREE", label);
        GUI.Label(new Rect(Gh.getX(115), Gh.getY(210), Gh.getX(100), Gh.getY(50)), "100.000 CREDIT + AD FREE", label);
        GUI.Label(new Rect(Gh.getX(115), Gh.getY(250), Gh.getX(100), Gh.getY(50)), "150.000 CREDIT + AD FREE", label);

        if (GUI.Button(new Rect(Gh.getX(280), Gh.getY(140), Gh.getX(110), Gh.getY(35)), "BUY 1$", buy2Button))
        {
            isShowBuyDialogWindow = false;
			GameData.CallAndroidMethodCurrentActivity(("buyCoin"), ("hwracer_credit_001"));    
        }
        if (GUI.Button(new Rect(Gh.getX(280), Gh.getY(180), Gh.getX(110), Gh.getY(35)), "BUY 2$", buy2Button))
        {
            isShowBuyDialogWindow = false;
			GameData.CallAndroidMethodCurrentActivity(("buyCoin"), ("hwracer_credit_002"));    
        }
        if (GUI.Button(new Rect(Gh.getX(280), Gh.getY(220), Gh.getX(110), Gh.getY(35)), "BUY 3$", buy2Button))
        {
            isShowBuyDialogWindow = false;
			GameData.CallAndroidMethodCurrentActivity(("buyCoin"), ("hwracer_credit_003"));    
        }
        if (GUI.Button(new Rect(Gh.getX(280), Gh.getY(260), Gh.getX(110), Gh.getY(35)), "BUY 4$", buy2Button))
        {
            isShowBuyDialogWindow = false;
			GameData.CallAndroidMethodCurrentActivity(("buyCoin"), ("hwracer_credit_004"));    
        }

        if (GUI.Button(new Rect(Gh.getX(115), Gh.getY(320), Gh.getX(175), Gh.getY(50)), "Cancel", button))
        {
            isShowBuyDialogWindow = false;
        }
    }

    /// <summary>
    /// Affordable when price &lt;= GameData.GetCredit(), so an exact balance is enough. The price
    /// is added to GameData.UsedCredit and the car is marked owned, and from the next pass the
    /// owned-car buttons replace the price. Otherwise the shared dialog shows the not-enough-credit
    /// text.
    /// </summary>
    void buyCar()
    {
        if (playerCarDef.price <= GameData.GetCredit())
        {
            GameData.UsedCredit += playerCarDef.price;

            playerCarDef.isBuyed = true;
            // The ownership flag is saved on the car definition, the credit spent with GameData.
            playerCarDef.save();
            GameData.SaveGameData();
            // The event label is built from the car index, so index 3 gives "3. Runner".
            GameData.trackEvent("car", "buy", playerCarDef.carIndex + ". Runner", 1L);
        }
        else
        {
            dialogTitle = "Not Enough Credit!";
            dialogText = "Earn more credit to get this car";
            isShowDialogWindow = true;
        }
    }
}
