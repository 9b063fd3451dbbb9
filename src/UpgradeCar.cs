/*
 * Runs the car upgrade shop, where credit buys speed, brake and maneuver upgrades for the player's
 * car and each purchase is saved at once. StartMenu finds the car stand, and UpdateMenu eases it
 * to a fixed angle each frame. EnableMenu fetches the player's PlayerCarDef and sets the price
 * factor, which GuiMenu needs before it can run. GuiMenu prices each upgrade from its current
 * level, draws a bar per stat showing the current and the full value, and handles the purchase
 * buttons and Finish.
 */
using UnityEngine;

public class UpgradeCar : BaseMenuControl
{
    public override void StartMenu()
    {
        // The stand is found by tag once; UpdateMenu rotates it on every frame after that.
        this.carStand = GameObject.FindGameObjectWithTag("carStand").transform;
    }

    public override void EnableMenu()
    {
        this.priceCoef = 20000f;
        this.button.fontSize = (int)Gh.getX(30f);
        this.upgradeBtn.fontSize = (int)Gh.getX(25f);
        // The car definition is looked up again on each enable, and GuiMenu reads it without a
        // null check.
        this.playerCarDef = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerCarGuiControl>().playerCarDef;
    }

    public override void DisableMenu()
    {
    }

    public override void UpdateMenu()
    {
        // Each frame moves the stand's yaw toward 65 degrees by a fraction of 8 × deltaTime,
        // taking the shorter way round; x and z stay as they are.
        this.carStand.localEulerAngles = new Vector3(this.carStand.localEulerAngles.x, Mathf.LerpAngle(this.carStand.localEulerAngles.y, 65f, 8f * Time.deltaTime), this.carStand.localEulerAngles.z);
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            GameStates.CURRENT_GAME_STATE = GameStates.CUSTOMIZE;
        }
    }

    public override void GuiMenu()
    {
        // Price is round(20000 × current upgrade) + 500, so 0 gives 500, 0.025 gives 1000 and 0.05
        // gives 1500; it is recomputed on every GUI call, so it follows purchases straight away.
        this.priceAcce = (int)Mathf.Round(this.priceCoef * this.playerCarDef.acceUpgrade) + 500;
        this.priceBrake = (int)Mathf.Round(this.priceCoef * this.playerCarDef.wheelbrakeUpgrade) + 500;
        this.priceManeuver = (int)Mathf.Round(this.priceCoef * this.playerCarDef.maneuverUpgrade) + 500;
        GUI.DrawTexture(new Rect(Gh.getX(0f), Gh.getY(0f + this.animYOffset), Gh.getX(300f), Gh.getY(60f)), this.titleTexture);
        this.label.fontSize = (int)Gh.getX(50f);
        GUI.Label(new Rect(Gh.getX(25f), Gh.getY(30f + this.animYOffset), Gh.getX(0f), Gh.getY(0f)), "UPGRADES", this.label);
        this.label.fontSize = (int)Gh.getX(25f);
        this.label.alignment = TextAnchor.MiddleRight;
        GUI.Label(new Rect(Gh.getX(745f), Gh.getY(20f + this.animYOffset), Gh.getX(0f), Gh.getY(0f)), GameData.GetCredit().ToString(), this.label);
        GUI.DrawTexture(new Rect(Gh.getX(755f), Gh.getY(10f + this.animYOffset), Gh.getX(26f), Gh.getY(26f)), this.creditTexture);
        // Current stat is the base value plus the upgrade, and the full stat is the base plus the
        // 0.075 cap; for example, speed 0.6 with acceUpgrade 0.025 fills 255 × 0.625, against 255
        // × 0.675 for full.
        float speed = this.playerCarDef.speed + this.playerCarDef.acceUpgrade;
        float brake = this.playerCarDef.brake + this.playerCarDef.wheelbrakeUpgrade;
        float maneuver = this.playerCarDef.maneuver + this.playerCarDef.maneuverUpgrade;
        float fullSpeed = this.playerCarDef.speed + 0.075f;
        float fullBrake = this.playerCarDef.brake + 0.075f;
        float fullManeuver = this.playerCarDef.maneuver + 0.075f;
        this.label.fontSize = (int)Gh.getX(25f);
        this.label.alignment = TextAnchor.MiddleRight;
        GUI.Label(new Rect(Gh.getX(90f), Gh.getY(160f + this.animYOffset), Gh.getX(0f), Gh.getY(0f)), "Speed", this.label);
        // Drawn in order: passive (reachable) bar, active (current) bar, then the background frame
        // on top, so the active bar covers the passive one up to its length.
        GUI.DrawTexture(new Rect(Gh.getX(100f), Gh.getY(150f + this.animYOffset), Gh.getX(255f * fullSpeed), Gh.getY(30f)), this.procBarPassive);
        GUI.DrawTexture(new Rect(Gh.getX(100f), Gh.getY(150f + this.animYOffset), Gh.getX(255f * speed), Gh.getY(30f)), this.procBarActive);
        GUI.DrawTexture(new Rect(Gh.getX(100f), Gh.getY(150f + this.animYOffset), Gh.getX(255f), Gh.getY(30f)), this.procBarBg);
        // The button is drawn only while the upgrade is below 0.075; the credit check comes after
        // GUI.Button, so a click without enough credit does nothing.
        if (this.playerCarDef.acceUpgrade < 0.075f && GUI.Button(new Rect(Gh.getX(355f), Gh.getY(150f + this.animYOffset), Gh.getX(100f), Gh.getY(30f)), this.priceAcce.ToString(), this.upgradeBtn) && this.priceAcce <= GameData.GetCredit())
        {
            // Credit is spent by adding to UsedCredit; GameData and the car definition are each
            // saved, and the upgrade rises by 0.025 per purchase.
            GameData.UsedCredit += this.priceAcce;
            GameData.SaveGameData();
            this.playerCarDef.acceUpgrade += 0.025f;
            this.playerCarDef.save();
        }
        // Brake and maneuver repeat the speed layout and purchase rules, using their own upgrade
        // fields and prices.
        GUI.Label(new Rect(Gh.getX(90f), Gh.getY(210f + this.animYOffset), Gh.getX(0f), Gh.getY(0f)), "Break", this.label);
        GUI.DrawTexture(new Rect(Gh.getX(100f), Gh.getY(200f + this.animYOffset), Gh.getX(255f * fullBrake), Gh.getY(30f)), this.procBarPassive);
        GUI.DrawTexture(new Rect(Gh.getX(100f), Gh.getY(200f + this.animYOffset), Gh.getX(255f * brake), Gh.getY(30f)), this.procBarActive);
        GUI.DrawTexture(new Rect(Gh.getX(100f), Gh.getY(200f + this.animYOffset), Gh.getX(255f), Gh.getY(30f)), this.procBarBg);
        if (this.playerCarDef.wheelbrakeUpgrade < 0.075f && GUI.Button(new Rect(Gh.getX(355f), Gh.getY(200f + this.animYOffset), Gh.getX(100f), Gh.getY(30f)), this.priceBrake.ToString(), this.upgradeBtn) && this.priceBrake <= GameData.GetCredit())
        {
            GameData.UsedCredit += this.priceBrake;
            GameData.SaveGameData();
            this.playerCarDef.wheelbrakeUpgrade += 0.025f;
            this.playerCarDef.save();
        }
        GUI.Label(new Rect(Gh.getX(90f), Gh.getY(260f + this.animYOffset), Gh.getX(0f), Gh.getY(0f)), "Maneuver", this.label);
        GUI.DrawTexture(new Rect(Gh.getX(100f), Gh.getY(250f + this.animYOffset), Gh.getX(255f * fullManeuver), Gh.getY(30f)), this.procBarPassive);
        GUI.DrawTexture(new Rect(Gh.getX(100f), Gh.getY(250f + this.animYOffset), Gh.getX(255f * maneuver), Gh.getY(30f)), this.procBarActive);
        GUI.DrawTexture(new Rect(Gh.getX(100f), Gh.getY(250f + this.animYOffset), Gh.getX(255f), Gh.getY(30f)), this.procBarBg);
        if (this.playerCarDef.maneuverUpgrade < 0.075f && GUI.Button(new Rect(Gh.getX(355f), Gh.getY(250f + this.animYOffset), Gh.getX(100f), Gh.getY(30f)), this.priceManeuver.ToString(), this.upgradeBtn) && this.priceManeuver <= GameData.GetCredit())
        {
            GameData.UsedCredit += this.priceManeuver;
            GameData.SaveGameData();
            this.playerCarDef.maneuverUpgrade += 0.025f;
            this.playerCarDef.save();
        }
        this.label.alignment = TextAnchor.MiddleLeft;
        // Finish returns to CUSTOMIZE, as Android Escape does in UpdateMenu.
        if (GUI.Button(new Rect(Gh.getX(300f), Gh.getY(410f + this.animYOffset), Gh.getX(175f), Gh.getY(50f)), "Finish", this.button))
        {
            GameStates.CURRENT_GAME_STATE = GameStates.CUSTOMIZE;
        }
    }

    public Texture titleTexture;

    public Texture procBarBg;

    public Texture procBarPassive;

    public Texture procBarActive;

    public Texture creditTexture;

    public GUIStyle label;

    public GUIStyle button;

    public GUIStyle upgradeBtn;

    private Transform carStand;

    private PlayerCarDef playerCarDef;

    private int priceAcce;

    private int priceBrake;

    private int priceManeuver;

    /// <summary>
    /// Set in EnableMenu and scales every upgrade price in GuiMenu.
    /// </summary>
    private float priceCoef;
}
