/*
 * Holds settings, progress and credit counters in static fields that every scene reads and writes,
 * and copies them to and from PlayerPrefs. SaveGameData writes the persisted fields and flushes
 * them with PlayerPrefs.Save. LoadGameData reads them back and falls back to defaults for keys
 * never written, so changes made elsewhere reach disk only after a save. Purchases add credit and
 * save at once, and trackEvent passes analytics strings to CallAndroidMethodCurrentActivity.
 */
using UnityEngine;

public class GameData : MonoBehaviour {
	
    public const string ONEWAY_HIGHSCORE = "YOUR_ONEWAY_LEADERBOARD_ID";
    public const string TWOWAY_HIGHSCORE = "YOUR_TWOWAY_LEADERBOARD_ID";
    public const string WRONGWAY_HIGHSCORE = "YOUR_WRONGWAY_LEADERBOARD_ID";
    public const string POLICE_HIGHSCORE = "YOUR_POLICE_LEADERBOARD_ID";
	
	public static string meId = "";
	public static string meName = "";
	
	public static int PlayCount;
	
	public static bool isSocialEnabled = false;
	public static bool isFacebookEnabled = false;
	public static bool isFacebookRecommend = false;
	
	public static int CURRENT_CAR_INDEX = 0;
	public static int CAMERA_TYPE = 1;
	public static int TARGET_GAMESTATE;
	
	/// <summary>
	/// Spendable credit is never stored; GetCredit derives it from these three running totals.
	/// </summary>
	public static int UsedCredit = 0;
	public static int EarnedCredit = 0;
	public static int BuyedCredit = 0;
	
	public const float STEERING_ACCE_SPEED = 17.5f;
	public const float STEERING_TOUCH_SPEED = 5f;
	public const float STEERING_SWIPE_SPEED = 10f;
	public const float BRAKE_SPEED = 256f;
	public const float ACCE_SPEED = 400f;
	public const float MPH_COEF = 0.62137f;
	public const float HIGH_SPEED = 150f;
	
	public static int metricType;
	
	public static int Score1 = 0;
	public static int Score2 = 0;
	public static int Score3 = 0;
	public static int Score4 = 0;
	
	public static GameMode CurrentGameMode;
	public static SteerMode CurrentSteerMode;
	public static AcceMode CurrentAcceMode = AcceMode.MANUEL;
	public static GfxQuality CurrentGfxQuality = GfxQuality.HIGH;
	
	public static bool IsSound = true;
	public static bool IsMusic = true;
	public static float SoundLevel = 1.0f;
	public static float MusicLevel = 1.0f;
	
	/// <summary>
	/// Static, so once LoadGameData has applied a quality level it stays false for the rest of the
	/// process.
	/// </summary>
	public static bool isFirstSetGfx = true;
	
	public static int SELECTED_LOCATION = 0;
	
	public static void SaveGameData() {
		PlayerPrefs.SetInt("isSocialEnabled", isSocialEnabled ? 1 : 0);
		PlayerPrefs.SetInt("isFacebookEnabled", isFacebookEnabled ? 1 : 0);
		PlayerPrefs.SetInt("isFacebookRecommend", isFacebookRecommend ? 1 : 0);
		
		PlayerPrefs.SetString("meId", meId);
		PlayerPrefs.SetString("meName", meName);
		PlayerPrefs.SetInt("CURRENT_CAR_INDEX", CURRENT_CAR_INDEX);
		PlayerPrefs.SetInt("CAMERA_TYPE", CAMERA_TYPE);
		
		PlayerPrefs.SetInt("UsedCredit", UsedCredit);
		PlayerPrefs.SetInt("EarnedCredit", EarnedCredit);
		PlayerPrefs.SetInt("BuyedCredit", BuyedCredit);
		
		PlayerPrefs.SetInt("Score1", Score1);
		PlayerPrefs.SetInt("Score2", Score2);
		PlayerPrefs.SetInt("Score3", Score3);
		PlayerPrefs.SetInt("Score4", Score4);
		
		// Steer mode is saved as 0 for TILT, 1 for TOUCH and 2 for SWIPE; any other value leaves
		// the stored key unchanged.
		switch(CurrentSteerMode) {
			case SteerMode.TILT:
				PlayerPrefs.SetInt("CurrentSteerMode", 0);
			break;
			case SteerMode.TOUCH:
				PlayerPrefs.SetInt("CurrentSteerMode", 1);
			break;
			case SteerMode.SWIPE:
				PlayerPrefs.SetInt("CurrentSteerMode", 2);
			break;
		}
		
		// Two-state enums and booleans are saved as 0/1 ints because PlayerPrefs only holds ints,
		// floats and strings.
		PlayerPrefs.SetInt("CurrentAcceMode", (CurrentAcceMode == AcceMode.MANUEL ? 0 : 1));
		PlayerPrefs.SetInt("CurrentGfxQuality", (CurrentGfxQuality == GfxQuality.HIGH ? 0 : 1));

        PlayerPrefs.SetInt("IsSound", IsSound ? 1 : 0);
        PlayerPrefs.SetInt("IsMusic", IsMusic ? 1 : 0);
        PlayerPrefs.SetFloat("SoundLevel", SoundLevel);
        PlayerPrefs.SetFloat("MusicLevel", MusicLevel);
		
		PlayerPrefs.SetInt("metricType", metricType);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Each Get call's second argument is used when the key was never saved, so a fresh install
	/// gets sound and music on at full volume and car index 0.
	/// </summary>
	public static void LoadGameData() {
		isSocialEnabled = PlayerPrefs.GetInt("isSocialEnabled", 0) == 1 ? true : false;
		isFacebookEnabled = PlayerPrefs.GetInt("isFacebookEnabled", 0) == 1 ? true : false;
		isFacebookRecommend = PlayerPrefs.GetInt("isFacebookRecommend", 0) == 1 ? true : false;
		
		meId = PlayerPrefs.GetString("meId", "");
		meName = PlayerPrefs.GetString("meName", "");
		CURRENT_CAR_INDEX = PlayerPrefs.GetInt("CURRENT_CAR_INDEX", 0);
		CAMERA_TYPE = PlayerPrefs.GetInt("CAMERA_TYPE", 1);
		UsedCredit = PlayerPrefs.GetInt("UsedCredit", 0);
		EarnedCredit = PlayerPrefs.GetInt("EarnedCredit", 0);
		BuyedCredit = PlayerPrefs.GetInt("BuyedCredit", 0);
		
		Score1 = PlayerPrefs.GetInt("Score1", 0);
		Score2 = PlayerPrefs.GetInt("Score2", 0);
		Score3 = PlayerPrefs.GetInt("Score3", 0);
		Score4 = PlayerPrefs.GetInt("Score4", 0);
		
		CurrentSteerMode = (SteerMode)PlayerPrefs.GetInt("CurrentSteerMode", 1);
		
		CurrentAcceMode = (PlayerPrefs.GetInt("CurrentAcceMode", 0) == 0) ? AcceMode.MANUEL : AcceMode.AUTO;
		// With no saved key this reads 1 and so selects LOW, not the HIGH the field starts with.
		CurrentGfxQuality = (PlayerPrefs.GetInt("CurrentGfxQuality", 1) == 0) ? GfxQuality.HIGH : GfxQuality.LOW;
		// QualitySettings is changed only on the first load in a process, with HIGH picking level
		// 1 and LOW level 0; later loads update only the field.
		if (isFirstSetGfx)
		{
			isFirstSetGfx = false;
			if (CurrentGfxQuality == GfxQuality.HIGH)
				QualitySettings.SetQualityLevel(1);
			else
				QualitySettings.SetQualityLevel(0);
		}
		IsSound = (PlayerPrefs.GetInt("IsSound", 1) == 1) ? true : false;
		IsMusic = (PlayerPrefs.GetInt("IsMusic", 1) == 1) ? true : false;
		metricType = PlayerPrefs.GetInt("metricType", 0);
		
		SoundLevel = PlayerPrefs.GetFloat("SoundLevel", 1.0f);
		MusicLevel = PlayerPrefs.GetFloat("MusicLevel", 1.0f);
	}
	
	public static int GetCredit() {
		// Example: 60000 bought plus 1500 earned minus 20000 used gives 41500.
		return EarnedCredit + BuyedCredit - UsedCredit;
	}
	
	/// <summary>
	/// Returns -1 for any method name and parameter; trackEvent ignores the result.
	/// </summary>
	public static int CallAndroidMethodCurrentActivity(string methodName, string param) {
		return -1;
	}
	
	public static void trackEvent(string category, string action, string label, long value)
    {
		// The fields are joined with '>', so "race", "end", "ok" and 3 become "race>end>ok>3".
		CallAndroidMethodCurrentActivity("trackEvent", category + ">" + action + ">" + label + ">" + value);
	}
	
	/// <summary>
	/// Maps a purchase identifier to an amount, adds it to BuyedCredit and saves straight away. An
	/// unrecognised identifier changes nothing, and a null one throws on Equals. Because this is an
	/// instance method, it must be called on a GameData component.
	/// </summary>
	public void setBuyedCredit(string creditType) {
		if (creditType.Equals("hwracer_credit_001")) {
			Debug.Log("25.000 CREDIT ADDED");
			BuyedCredit += 25000;
			SaveGameData();
		}
		if (creditType.Equals("hwracer_credit_002")) {
			Debug.Log("60.000 CREDIT ADDED");
			BuyedCredit += 60000;
			SaveGameData();
		}
		if (creditType.Equals("hwracer_credit_003")) {
			Debug.Log("100.000 CREDIT ADDED");
			BuyedCredit += 100000;
			SaveGameData();
		}
		if (creditType.Equals("hwracer_credit_004")) {
			Debug.Log("150.000 CREDIT ADDED");
			BuyedCredit += 150000;
			SaveGameData();
		}
	}
}
