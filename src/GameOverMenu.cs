/*
 * Runs the results screen shown after a race. The first time it is enabled, it tallies credit from
 * InGameStatics, reports achievements and a new best score, saves, and may ask the Android
 * activity for an ad. On each frame, UpdateMenu reveals the three earned amounts one after another
 * with a shrinking pop, builds the total, and counts the shown score up to the final score.
 * GuiMenu draws the Main Menu, Settings, Restart and Facebook buttons, or a banner view while
 * isShowCustomBanner is set. Leaving or restarting waits until ObjectPooling.objList is empty;
 * UpdateMenu calls ObjectPooling.ClearAll once the slide-in has nearly settled.
 */
using UnityEngine;

public class GameOverMenu : BaseMenuControl
{
    public GUIStyle label;
    public GUIStyle button;
    public GUIStyle archBtn;
    public GUIStyle leaderBoardBtn;
    public GUIStyle facebookBtn;
    public GUIStyle tombikAdBtn;
    public GUIStyle flashAdBtn;
    public Texture titleTexture;

    /// <summary>
    /// Set once the pools have been cleared for this showing. DisableMenu resets it so the next
    /// showing clears them again.
    /// </summary>
    bool isCleared;
    /// <summary>
    /// Guards the tally in EnableMenu so it runs only once. DisableMenu leaves it set.
    /// </summary>
    bool isResultCounted;
    /// <summary>
    /// Per-category credit filled by calculateEarnedCredit and shown on the three earned rows.
    /// </summary>
    int earnedOverTake, earnedHighSpeedDistance, earnedDistance, earnedWrongWay, earnedDefeated;

    public EasyFontTextMesh closeOverTakeTitleText;
    public EasyFontTextMesh closeOverTakeText;
    public EasyFontTextMesh closeOverTakeEarnedText;

    public EasyFontTextMesh highSpeedTitleText;
    public EasyFontTextMesh highSpeedText;
    public EasyFontTextMesh highSpeedEarnedText;
    
    public EasyFontTextMesh oppositeTitleText;
    public EasyFontTextMesh oppositeText;
    public EasyFontTextMesh oppositeEarnedText;

    public EasyFontTextMesh scoreTitleText;
    public EasyFontTextMesh scoreText;

    public EasyFontTextMesh totalTitleText;
    public EasyFontTextMesh totalText;

    public EasyFontTextMesh highScoreText;
    public GameObject highScoreContainer;

    /// <summary>
    /// Menu time since enabling, plus the reveal stage (0 to 3). The reveal starts once more than
    /// one second has passed.
    /// </summary>
    float earnStateDelay;
    int earnState;

    /// <summary>
    /// The earned rows start at 10x scale and shrink to 1x as each one is revealed. The total and
    /// score start at 1x and are later bumped to 2x and 1.5x.
    /// </summary>
    private float earn1ScaleOffset = 10f;
    private float earn2ScaleOffset = 10f;
    private float earn3ScaleOffset = 10f;
    private float hsScaleOffset = 10f;
    private float totalEarnScaleOffset = 1f;
    private float scoreScaleOffset = 1f;

    /// <summary>
    /// scoreDelay limits the count-up to one step per 0.05 s. displayedScore is what scoreText
    /// shows as it climbs to InGameStatics.score.
    /// </summary>
    private float scoreDelay;
    private int displayedScore;

    public AudioClip collectCreditClip;
    AudioSource collectCreditSound;

    /// <summary>
    /// Chooses what onFirstLoginCallback opens: 0 opens the current mode's leaderboard, 1 opens the
    /// achievements UI, and any other value opens nothing.
    /// </summary>
    int socialRedirect;
    bool isBestScore;

    /// <summary>
    /// Static, so the count of results screens carries over between instances of this menu during a
    /// run. It drives the ad cadence in EnableMenu.
    /// </summary>
    static int adCount = 0;
    bool isShowCustomBanner;
    int bannerID;

    void Awake()
    {
        // Volume is fixed from GameData.SoundLevel at creation. EnableMenu refreshes it on every
        // showing.
        collectCreditSound = addAudio(collectCreditClip, false, false, 1.0f * GameData.SoundLevel);
    }

    /// <summary>
    /// Passes each element's x through Gh.getNormX and keeps y and z. Because it reads the current
    /// position, each call maps an already mapped x again.
    /// </summary>
    public override void StartMenu()
    {
        closeOverTakeTitleText.transform.position = new Vector3(Gh.getNormX(closeOverTakeTitleText.transform.position.x), closeOverTakeTitleText.transform.position.y, closeOverTakeTitleText.transform.position.z);
        closeOverTakeText.transform.position = new Vector3(Gh.getNormX(closeOverTakeText.transform.position.x), closeOverTakeText.transform.position.y, closeOverTakeText.transform.position.z);
        closeOverTakeEarnedText.transform.position = new Vector3(Gh.getNormX(closeOverTakeEarnedText.transform.position.x), closeOverTakeEarnedText.transform.position.y, closeOverTakeEarnedText.transform.position.z);

        highSpeedTitleText.transform.position = new Vector3(Gh.getNormX(highSpeedTitleText.transform.position.x), highSpeedTitleText.transform.position.y, highSpeedTitleText.transform.position.z);
        highSpeedText.transform.position = new Vector3(Gh.getNormX(highSpeedText.transform.position.x), highSpeedText.transform.position.y, highSpeedText.transform.position.z);
        highSpeedEarnedText.transform.position = new Vector3(Gh.getNormX(highSpeedEarnedText.transform.position.x), highSpeedEarnedText.transform.position.y, highSpeedEarnedText.transform.position.z);
        
        oppositeTitleText.transform.position = new Vector3(Gh.getNormX(oppositeTitleText.transform.position.x), oppositeTitleText.transform.position.y, oppositeTitleText.transform.position.z);
        oppositeText.transform.position = new Vector3(Gh.getNormX(oppositeText.transform.position.x), oppositeText.transform.position.y, oppositeText.transform.position.z);
        oppositeEarnedText.transform.position = new Vector3(Gh.getNormX(oppositeEarnedText.transform.position.x), oppositeEarnedText.transform.position.y, oppositeEarnedText.transform.position.z);

        scoreTitleText.transform.position = new Vector3(Gh.getNormX(scoreTitleText.transform.position.x), scoreTitleText.transform.position.y, scoreTitleText.transform.position.z);
        scoreText.transform.position = new Vector3(Gh.getNormX(scoreText.transform.position.x), scoreText.transform.position.y, scoreText.transform.position.z);

        totalTitleText.transform.position = new Vector3(Gh.getNormX(totalTitleText.transform.position.x), totalTitleText.transform.position.y, totalTitleText.transform.position.z);
        totalText.transform.position = new Vector3(Gh.getNormX(totalText.transform.position.x), totalText.transform.position.y, totalText.transform.position.z);

        highScoreContainer.transform.position = new Vector3(Gh.getNormX(highScoreContainer.transform.position.x), highScoreContainer.transform.position.y, highScoreContainer.transform.position.z);
    }

    public override void EnableMenu()
    {
        // Counted on every enable, including returns from Settings, unlike the guarded tally
        // below.
        GameData.PlayCount++;

        // Order matters here. Credit and achievements are worked out before saveScore, because
        // saveScore ends with GameData.SaveGameData(), and that save then includes the credit just
        // added. They are counted once a race: returning from Settings enables this menu again.
        if (!isResultCounted)
        {
            isResultCounted = true;
            calculateEarnedCredit();
            processAchievements();
            saveScore();
        }

        // Ads come every 5th screen, or every 3rd once PlayCount reaches 25. adCount is checked
        // before it is incremented, so the first screen sees 0, which adCount > 1 excludes. With
        // index 5, adCount values 5, 10, 15 trigger; with index 3, values 3, 6, 9 trigger.
        int admobIndex = 5;
        if (GameData.PlayCount >= 25)
        {
            admobIndex = 3;
        }
        
        if (adCount % admobIndex == 0 && adCount > 1)
        {
            GameData.CallAndroidMethodCurrentActivity("showAd", string.Empty);
        }
        adCount++;

        closeOverTakeTitleText.Text = "CLOSE OVERTAKES";
        
        highSpeedTitleText.Text = "DISTANCE IN HIGH SPEED";
   
        oppositeTitleText.Text = "OPPOSITE DIRECTION";
        // In police mode, the third row shows eliminations instead of wrong-way distance.
        if (GameData.CurrentGameMode == GameMode.POLICE)
        {
            oppositeTitleText.Text = "POLICE ELIMINATED";
        }

        scoreTitleText.Text = "SCORE";
        totalTitleText.Text = "TOTAL";

        highScoreText.Text = "BEST SCORE";

        // Paired with the removals in DisableMenu. Without them, each showing would add another
        // handler, and one login would run the callback several times.
        GooglePlusHelper.OnFirstLogin += onFirstLoginCallback;
        FacebookHelper.OnFirstLogin += onFirstFacebookLoginCallback;

        if (collectCreditSound)
        {
            collectCreditSound.volume = 1.0f * GameData.SoundLevel;
        }
        
        // Scales the base size 25 by Gh.getX, as GuiMenu does for its other styles.
        facebookBtn.fontSize = (int)Gh.getX(25);
    }

    public override void DisableMenu()
    {
        isCleared = false;
        GooglePlusHelper.OnFirstLogin -= onFirstLoginCallback;
        FacebookHelper.OnFirstLogin -= onFirstFacebookLoginCallback;
    }

    /// <summary>
    /// After the first sign-in, reports all four stored best scores, then opens the view that
    /// socialRedirect selects.
    /// </summary>
    private void onFirstLoginCallback(bool isShow)
    {
        Social.ReportScore(GameData.Score1, "LEADERBOARD_ONE_WAY_ID", null);
        Social.ReportScore(GameData.Score2, "LEADERBOARD_TWO_WAY_ID", null);
        Social.ReportScore(GameData.Score3, "LEADERBOARD_WRONG_WAY_ID", null);
        Social.ReportScore(GameData.Score4, "LEADERBOARD_POLICE_ID", null);

        if (socialRedirect == 0)
        {
            showLeaderboards();
        }
        else if (socialRedirect == 1)
        {
            Social.ShowAchievementsUI();
        }
    }

    private void onFirstFacebookLoginCallback()
    {

    }

    /// <summary>
    /// Opens the leaderboard for the current mode. A mode outside these four cases opens nothing.
    /// </summary>
    private void showLeaderboards()
    {
        switch (GameData.CurrentGameMode)
        {
            case GameMode.ONE_WAY :
                NerdGPG.Instance().showLeaderBoards("LEADERBOARD_ONE_WAY_ID");
                break;
            case GameMode.TWO_WAY :
                NerdGPG.Instance().showLeaderBoards("LEADERBOARD_TWO_WAY_ID");
                break;
            case GameMode.WRONG_WAY :
                NerdGPG.Instance().showLeaderBoards("LEADERBOARD_WRONG_WAY_ID");
                break;
            case GameMode.POLICE :
                NerdGPG.Instance().showLeaderBoards("LEADERBOARD_POLICE_ID");
                break;
        }
    }

    public override void UpdateMenu()
    {
        // An animYOffset within 5 of zero means the slide-in has nearly finished. The pools are
        // cleared once at that point, and the Main Menu, Restart and back-key exits check for that
        // before leaving.
        if (!isCleared && Mathf.Abs(animYOffset) < 5.0f)
        {
            isCleared = true;
            ObjectPooling.ClearAll();
        }

        // Stats are rewritten every frame. metricType 0 shows kilometres and 1 shows miles via
        // MPH_COEF; any other value leaves the distance texts unchanged.
        closeOverTakeText.Text = InGameStatics.closeOverTakeCount.ToString();
        switch (GameData.metricType)
        {
            case 0 :
                highSpeedText.Text = string.Format("{0:0.00} km", InGameStatics.distanceInHighSpeed);
                if (GameData.CurrentGameMode != GameMode.POLICE)
                {
                    oppositeText.Text = string.Format("{0:0.00} km", InGameStatics.distanceInWrongDir);
                }
                break;
            case 1 :
                highSpeedText.Text = string.Format("{0:0.00} mi", InGameStatics.distanceInHighSpeed * GameData.MPH_COEF);
                if (GameData.CurrentGameMode != GameMode.POLICE)
                {
                    oppositeText.Text = string.Format("{0:0.00} mi", InGameStatics.distanceInWrongDir * GameData.MPH_COEF);
                }
                break;
        }
        // Runs after the metric switch, so in police mode the third row shows the defeated count
        // whatever the units.
        if (GameData.CurrentGameMode == GameMode.POLICE)
        {
            oppositeText.Text = InGameStatics.defeatedCount.ToString();
        }
        scoreText.Text = displayedScore.ToString();

        closeOverTakeEarnedText.Text = earnedOverTake.ToString();
        highSpeedEarnedText.Text = earnedHighSpeedDistance.ToString();
        if (GameData.CurrentGameMode == GameMode.POLICE)
        {
            oppositeEarnedText.Text = earnedDefeated.ToString();
        }
        else
        {
            oppositeEarnedText.Text = earnedWrongWay.ToString();
        }
        
        // Reveal state machine. Each stage lerps its row's scale toward 1 by 15*dt per frame and
        // advances at 1.05 or less. For example, at 60 fps each frame removes a quarter of the
        // excess: 10, 7.75, 6.06 and so on, so it reaches 1.05 after 19 frames, about a third of a
        // second.
        earnStateDelay += menuDeltaTime;
        if (earnStateDelay > 1.0f)
        {
            switch (earnState)
            {
                case 0:
                    earn1ScaleOffset = Mathf.Lerp(earn1ScaleOffset, 1f, 15f * menuDeltaTime);

                    closeOverTakeEarnedText.renderer.enabled = true;
                    highSpeedEarnedText.renderer.enabled = false;
                    oppositeEarnedText.renderer.enabled = false;

                    if (earn1ScaleOffset <= 1.05f) {
                        earn1ScaleOffset = 1.0f;
                        earnState = 1;
                        // On each stage change the total pops to 2x, but only if the amount
                        // checked here is positive, so a zero amount adds no pop.
                        if (earnedHighSpeedDistance > 0)
                        {
                            totalEarnScaleOffset = 2f;
                        }
                        if (GameData.IsSound)
                        {
                            collectCreditSound.Play();
                        }
                    }
                    break;
                case 1 :
                    earn2ScaleOffset = Mathf.Lerp(earn2ScaleOffset, 1f, 15f * menuDeltaTime);

                    closeOverTakeEarnedText.renderer.enabled = true;
                    highSpeedEarnedText.renderer.enabled = true;
                    oppositeEarnedText.renderer.enabled = false;
                    
                    if (earn2ScaleOffset <= 1.05f) {
                        earn2ScaleOffset = 1.0f;
                        earnState = 2;
                        if (earnedOverTake > 0)
                        {
                            totalEarnScaleOffset = 2f;
                        }
                        if (GameData.IsSound)
                        {
                            collectCreditSound.Play();
                        }
                    }
                    // During each stage, the total shows the sum of the rows finished so far.
                    // Stage 3 adds both wrong-way and defeated credit; in a given mode one of
                    // these is normally zero.
                    totalText.Text = earnedOverTake.ToString();
                    break;
                case 2 :
                    earn3ScaleOffset = Mathf.Lerp(earn3ScaleOffset, 1f, 15f * menuDeltaTime);

                    closeOverTakeEarnedText.renderer.enabled = true;
                    highSpeedEarnedText.renderer.enabled = true;
                    oppositeEarnedText.renderer.enabled = true;
                    
                    if (earn3ScaleOffset <= 1.05f) {
                        earn3ScaleOffset = 1.0f;
                        earnState = 3;
                        if (earnedWrongWay > 0 || earnedDefeated > 0)
                        {
                            totalEarnScaleOffset = 2f;
                        }
                        if (GameData.IsSound)
                        {
                            collectCreditSound.Play();
                        }
                    }
                    totalText.Text = (earnedOverTake + earnedHighSpeedDistance).ToString();
                    break;
                case 3:
                    // The best-score badge appears only when saveScore set isBestScore, and only
                    // once stage 3 is reached.
                    if (isBestScore && !highScoreContainer.activeSelf)
                    {
                        highScoreContainer.SetActive(true);
                    }
                    hsScaleOffset = Mathf.Lerp(hsScaleOffset, 1f, 15f * menuDeltaTime);
                    totalText.Text = (earnedOverTake + earnedHighSpeedDistance + earnedWrongWay + earnedDefeated).ToString();
                    // The score count-up starts only after all three rows are revealed.
                    incScore();
                    break;
            }
        }
        else
        {
            // For the first second, the earned rows stay hidden while their scales are still at
            // 10.
            closeOverTakeEarnedText.renderer.enabled = false;
            highSpeedEarnedText.renderer.enabled = false;
            oppositeEarnedText.renderer.enabled = false;
        }

        closeOverTakeEarnedText.transform.localScale = new Vector3(earn1ScaleOffset, earn1ScaleOffset, earn1ScaleOffset);
        highSpeedEarnedText.transform.localScale = new Vector3(earn2ScaleOffset, earn2ScaleOffset, earn2ScaleOffset);
        oppositeEarnedText.transform.localScale = new Vector3(earn3ScaleOffset, earn3ScaleOffset, earn3ScaleOffset);
        
        if (highScoreContainer.activeSelf)
        {
            highScoreContainer.transform.localScale = new Vector3(hsScaleOffset, hsScaleOffset, hsScaleOffset);
        }

        // Tilt follows the excess scale: 90 degrees at 10x and 0 at 1x, so each row untwists as it
        // shrinks.
        closeOverTakeEarnedText.transform.localEulerAngles = new Vector3(0f, 0f, 10f * (earn1ScaleOffset - 1));
        highSpeedEarnedText.transform.localEulerAngles = new Vector3(0f, 0f, 10f * (earn2ScaleOffset - 1));
        oppositeEarnedText.transform.localEulerAngles = new Vector3(0f, 0f, 10f * (earn3ScaleOffset - 1));
        
        // Runs every frame, so the 2x and 1.5x bumps set elsewhere fade back to 1.
        totalEarnScaleOffset = Mathf.Lerp(totalEarnScaleOffset, 1f, 15f * menuDeltaTime);
        totalText.transform.localScale = new Vector3(totalEarnScaleOffset, totalEarnScaleOffset, totalEarnScaleOffset);

        scoreScaleOffset = Mathf.Lerp(scoreScaleOffset, 1f, 15f * menuDeltaTime);
        scoreText.transform.localScale = new Vector3(scoreScaleOffset, scoreScaleOffset, scoreScaleOffset);

        // The Android back key first closes the banner. Otherwise it returns to the garage, but
        // only once the pools are empty; a press before then is ignored.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            if (isShowCustomBanner)
            {
                isShowCustomBanner = false;
            }
            else
            {
                if (ObjectPooling.objList.Count <= 0)
                {
                    GameData.TARGET_GAMESTATE = GameStates.IN_GARAGE;
                    Application.LoadLevel("GarageSceneLoading");
                }
            }
        }
    }
    
    /// <summary>
    /// Steps the shown score toward InGameStatics.score with step sizes based on the remaining gap.
    /// Each step is smaller than the gap, so it never overshoots. For example, for a score of 3500:
    /// 0 to 2000, then 3000, then +100 until 3400, +10 until 3490, +5 to 3495, then +1 up to 3500.
    /// </summary>
    private void incScore()
    {
        if (displayedScore < InGameStatics.score)
        {
            scoreDelay += menuDeltaTime;
            if (scoreDelay < 0.05f)
            {
                return;
            }
            // Each step pops the score to 1.5x and plays the credit sound.
            scoreScaleOffset = 1.5f;

            scoreDelay = 0.0f;
            int gap = InGameStatics.score - displayedScore;
            if (gap > 2000)
            {
                displayedScore += 2000;
            }
            else if (gap > 1000)
            {
                displayedScore += 1000;
            }
            else if (gap > 100)
            {
                displayedScore += 100;
            }
            else if (gap > 10)
            {
                displayedScore += 10;
            }
            else if (gap > 5)
            {
                displayedScore += 5;
            }
            else
            {
                displayedScore++;
            }

            if (GameData.IsSound)
            {
                collectCreditSound.Play();
            }
        }
    }

    /// <summary>
    /// Every rectangle uses base coordinates scaled by Gh.getX and Gh.getY. Adding animYOffset to y
    /// makes the whole screen slide with the menu animation.
    /// </summary>
    public override void GuiMenu()
    {
        if (isShowCustomBanner)
        {
            button.fontSize = (int)Gh.getX(30);
            if (bannerID == 0)
            {
                // Clicking the banner image closes the banner and calls the Android activity
                // method chosen by bannerID.
                if (GUI.Button(new Rect(Gh.getX(150), Gh.getY(20 + animYOffset), Gh.getX(500), Gh.getY(400)), string.Empty, tombikAdBtn))
                {
                    isShowCustomBanner = false;
                    GameData.CallAndroidMethodCurrentActivity("gotoTombik", string.Empty);
                }
            }
            else
            {
                if (GUI.Button(new Rect(Gh.getX(150), Gh.getY(20 + animYOffset), Gh.getX(500), Gh.getY(400)), string.Empty, flashAdBtn))
                {
                    isShowCustomBanner = false;
                    GameData.CallAndroidMethodCurrentActivity("gotoFlashLight", string.Empty);
                }
            }
            if (GUI.Button(new Rect(Gh.getX(320), Gh.getY(420 + animYOffset), Gh.getX(175), Gh.getY(50)), "Close", button))
            {
                isShowCustomBanner = false;
            }
        }
        else
        {
            GUI.DrawTexture(new Rect(Gh.getX(0), Gh.getY(0 + animYOffset), Gh.getX(300), Gh.getY(60)), titleTexture);

            label.fontSize = (int)Gh.getX(50);
            GUI.Label(new Rect(Gh.getX(25), Gh.getY(30 + animYOffset), Gh.getX(0), Gh.getY(0)), "GAME OVER", label);

            label.fontSize = (int)Gh.getX(25);
            label.alignment = TextAnchor.MiddleLeft;

            button.fontSize = (int)Gh.getX(30);
            // The click is ignored until the pools are empty, because of the objList check after
            // the button call.
            if (GUI.Button(new Rect(Gh.getX(20), Gh.getY(420 + animYOffset), Gh.getX(175), Gh.getY(50)), "Main Menu", button) && ObjectPooling.objList.Count <= 0)
            {
                GameData.TARGET_GAMESTATE = GameStates.IN_GARAGE;
                Application.LoadLevel("GarageSceneLoading");
            }

            if (GUI.Button(new Rect(Gh.getX(300), Gh.getY(420 + animYOffset), Gh.getX(175), Gh.getY(50)), "Settings", button))
            {
                GameStates.CURRENT_GAME_STATE = GameStates.IN_SETTINGS;
                // This records that Settings was opened from this screen.
                GameStates.PREV_GAME_STATE = (int)GameOverState.GAMEOVER_RESULT;
            }

            if (GUI.Button(new Rect(Gh.getX(600), Gh.getY(420 + animYOffset), Gh.getX(175), Gh.getY(50)), "Restart", button) && ObjectPooling.objList.Count <= 0)
            {
                // The current camera and player are destroyed first. The loading scene is then
                // loaded additively, so the rest of this scene stays loaded.
                GameData.TARGET_GAMESTATE = 6;
                Destroy(GameObject.FindGameObjectWithTag("MainCamera"));
                Destroy(GameObject.FindGameObjectWithTag("Player"));

                Application.LoadLevelAdditive("GameSceneLoading");
                GameData.trackEvent("game", "play", "restart", 1);
            }

            // The label and action depend on isFacebookEnabled: share the final score when it is
            // set, otherwise start FacebookHelper initialisation.
            if (GUI.Button(new Rect(Gh.getX(70), Gh.getY(140 + animYOffset), Gh.getX(175), Gh.getY(45)), (GameData.isFacebookEnabled ? "SHARE" : "SIGN IN"), facebookBtn))
            {
                if (GameData.isFacebookEnabled)
                {
                    shareScoreOnFacebook();
                }
                else
                {
                    FacebookHelper.getInstance().Init();
                }
            }
        }
    }

    /// <summary>
    /// Rates: 20 per close overtake, 10 per high-speed distance unit, 20 per wrong-way unit and 50
    /// per defeat, with casts that truncate. For example, 12 overtakes, 3.5 and 1.27 distance and
    /// no defeats give 240 + 35 + 25 + 0 = 300 added to EarnedCredit.
    /// </summary>
    private void calculateEarnedCredit()
    {
        this.earnedOverTake = InGameStatics.closeOverTakeCount * 20;
        this.earnedHighSpeedDistance = (int)(InGameStatics.distanceInHighSpeed * 10);
        this.earnedDistance = (int)(InGameStatics.distance * 5);
        this.earnedWrongWay = (int)(InGameStatics.distanceInWrongDir * 20);
        this.earnedDefeated = InGameStatics.defeatedCount * 50;
        
        GameData.EarnedCredit += earnedOverTake + earnedHighSpeedDistance + earnedWrongWay + earnedDefeated;
    }

    private void shareScoreOnFacebook()
    {
        FacebookHelper.getInstance().shareScoreOnFacebook(InGameStatics.score);
    }

    /// <summary>
    /// Only the current mode's slot is compared. The comparison is strict, so tying the stored best
    /// does not count as a new best and is not reported.
    /// </summary>
    private void saveScore()
    {
        int newBest = 0;
        switch (GameData.CurrentGameMode)
        {
            case GameMode.ONE_WAY :
                if (GameData.Score1 < InGameStatics.score)
                {
                    GameData.Score1 = InGameStatics.score;
                    isBestScore = true;
                    newBest = GameData.Score1;
                    if (GameData.isSocialEnabled)
                    {
                        Social.ReportScore(GameData.Score1, "LEADERBOARD_ONE_WAY_ID", null);
                    }
                }
                break;
            case GameMode.TWO_WAY :
                if (GameData.Score2 < InGameStatics.score)
                {
                    GameData.Score2 = InGameStatics.score;
                    isBestScore = true;
                    newBest = GameData.Score2;
                    if (GameData.isSocialEnabled)
                    {
                        Social.ReportScore(GameData.Score2, "LEADERBOARD_TWO_WAY_ID", null);
                    }
                }
                break;
            case GameMode.WRONG_WAY :
                if (GameData.Score3 < InGameStatics.score)
                {
                    GameData.Score3 = InGameStatics.score;
                    isBestScore = true;
                    newBest = GameData.Score3;
                    if (GameData.isSocialEnabled)
                    {
                        Social.ReportScore(GameData.Score3, "LEADERBOARD_WRONG_WAY_ID", null);
                    }
                }
                break;
            case GameMode.POLICE :
                if (GameData.Score4 < InGameStatics.score)
                {
                    GameData.Score4 = InGameStatics.score;
                    isBestScore = true;
                    newBest = GameData.Score4;
                    if (GameData.isSocialEnabled)
                    {
                        Social.ReportScore(GameData.Score4, "LEADERBOARD_POLICE_ID", null);
                    }
                }
                break;
        }

        // newBest stays 0 unless a new best was set in this call.
        if (GameData.isSocialEnabled && isBestScore)
        {
            if (newBest >= 2000)
            {
                NerdGPG.Instance().unlockAchievement("ACHIEVEMENT_SCORE_ID", null);
            }
            else if (newBest >= 10000)
            {
                NerdGPG.Instance().unlockAchievement("ACHIEVEMENT_SCORE_ID", null);
            }
            else if (newBest >= 25000)
            {
                NerdGPG.Instance().unlockAchievement("ACHIEVEMENT_SCORE_ID", null);
            }
        }

        // Saves even when no best changed, which still stores the credit and PlayCount updated
        // earlier.
        GameData.SaveGameData();
    }
    
    /// <summary>
    /// Runs only while social features are enabled. The play-count achievement increments on every
    /// tally. The overtake tiers use else-if, so only the highest tier reached is unlocked; for
    /// example, 45 overtakes unlocks only the 40 tier.
    /// </summary>
    private void processAchievements()
    {
        if (GameData.isSocialEnabled)
        {
            NerdGPG.Instance().incrementAchievement("ACHIEVEMENT_PLAY_COUNT_ID", 1, null);
            if (InGameStatics.maxSpeed >= 270)
            {
                NerdGPG.Instance().unlockAchievement("ACHIEVEMENT_MAX_SPEED_ID", null);
            }

            if (InGameStatics.closeOverTakeCount >= 70)
            {
                NerdGPG.Instance().unlockAchievement("ACHIEVEMENT_OVERTAKE_70_ID", null);
            }
            else if (InGameStatics.closeOverTakeCount >= 40)
            {
                NerdGPG.Instance().unlockAchievement("ACHIEVEMENT_OVERTAKE_40_ID", null);
            }
            else if (InGameStatics.closeOverTakeCount >= 15)
            {
                NerdGPG.Instance().unlockAchievement("ACHIEVEMENT_OVERTAKE_15_ID", null);
            }
        }
    }

    /// <summary>
    /// Adds a new AudioSource component to this GameObject on each call and returns it configured.
    /// </summary>
    AudioSource addAudio(AudioClip clip, bool loop, bool playAwake, float vol)
    {
        AudioSource newAudio = gameObject.AddComponent<AudioSource>();
        newAudio.clip = clip;
        newAudio.loop = loop;
        newAudio.playOnAwake = playAwake;
        newAudio.volume = vol;
        return newAudio;
    }

}
