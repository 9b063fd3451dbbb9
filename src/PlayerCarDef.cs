/*
 * Keeps one car's saved customization and purchase state, along with fixed performance figures and
 * a price, and loads its body and wheel textures into materials. The constructor reads the stored
 * values from PlayerPrefs, then fills in the fixed figures from a table keyed by car index. reLoad
 * rereads only the stored values, and save writes them back. The two static loaders build
 * Resources paths from one-based car and wheel numbers.
 */
using UnityEngine;

public class PlayerCarDef
{
	public int carIndex;
	public int wheelIndex;
	public int bodyColorIndex;
	public  float acceUpgrade;
	public float wheelbrakeUpgrade;
	public float maneuverUpgrade;
	public float brake;
	public float maneuver;
	public float speed;
	public bool isBuyed;
	public int price;
	public bool isNew;


	public PlayerCarDef(int carIndex)
	{
		this.carIndex = carIndex;
	
		// Keys are a name plus the car index, so car 3's wheel is stored as "wheelIndex_3". A
		// missing key reads as 0, which gives a new car the first wheel and colour and no
		// upgrades.
		wheelIndex = PlayerPrefs.GetInt ("wheelIndex_" + carIndex, 0);
		bodyColorIndex = PlayerPrefs.GetInt ("bodyColorIndex_" + carIndex, 0);
		acceUpgrade =PlayerPrefs.GetFloat ("acceUpgrade_" + carIndex, 0);
		wheelbrakeUpgrade= PlayerPrefs.GetFloat ("wheelbrakeUpgrade_" + carIndex, 0);
		maneuverUpgrade = PlayerPrefs.GetFloat ("maneuverUpgrade_" + carIndex, 0);
		// The flag is stored as an int, and any nonzero value reads as bought.
		isBuyed	= (PlayerPrefs.GetInt ("isBuyed_" + carIndex, 0) == 0 ? false : true);
		// Speed, brake, maneuver and price are never stored, so they always come from this table.
		setCarLimits ();
	}

	/// <summary>
	/// Leaves the setCarLimits figures unchanged; they depend only on carIndex.
	/// </summary>
	public void reLoad()
	{
		wheelIndex = PlayerPrefs.GetInt ("wheelIndex_" + carIndex, 0);
		bodyColorIndex = PlayerPrefs.GetInt ("bodyColorIndex_" + carIndex, 0);
		acceUpgrade = PlayerPrefs.GetFloat ("acceUpgrade_" + carIndex, 0);
		wheelbrakeUpgrade = PlayerPrefs.GetFloat ("wheelbrakeUpgrade_" + carIndex, 0);
		maneuverUpgrade = PlayerPrefs.GetFloat ("maneuverUpgrade_" + carIndex, 0);
		isBuyed	= (PlayerPrefs.GetInt ("isBuyed_" + carIndex, 0) == 0 ? false : true);
	}

	public void save()
	{
		PlayerPrefs.SetInt ("wheelIndex_" + carIndex, wheelIndex);
		PlayerPrefs.SetInt ("bodyColorIndex_" + carIndex, bodyColorIndex);
		PlayerPrefs.SetFloat ("acceUpgrade_" + carIndex, acceUpgrade);
		PlayerPrefs.SetFloat ("wheelbrakeUpgrade_" + carIndex, wheelbrakeUpgrade);
		PlayerPrefs.SetFloat ("maneuverUpgrade_" + carIndex, maneuverUpgrade);
		PlayerPrefs.SetInt ("isBuyed_" + carIndex, isBuyed ? 1 : 0);
		// Flushes PlayerPrefs to disk now instead of waiting for the application to quit.
		PlayerPrefs.Save ();
	}

	private void setCarLimits()
	{
		// An index outside 0 to 9 matches no case and leaves speed, brake, maneuver and price at
		// zero. isNew becomes true only for index 9.
		switch (carIndex) 
		{
			case 0:
				speed = 0.5f; 
				brake =0.3f; 
				maneuver =  0.4f; 
				price = 0; 
				break;
			case 1: 
				speed = 0.525f; 
				brake =0.35f; 
				maneuver =  0.42f; 
				price = 5000; 
				break;
			case 2: 
				speed = 0.535f; 
				brake =0.4f; 
				maneuver =  0.41f; 
				price = 10000; 
				break;
			case 3: 
				speed = 0.55f; 
				brake = 0.42f; 
				maneuver = 0.45f; 
				price = 15000; 
				break;
			case 4: 
				speed =0.6f; 
				brake = 0.55f; 
				maneuver = 0.44f;
				price = 20000; 
				break;
			case 5: 
				speed = 0.6125f; 
				brake = 0.5f;  
				maneuver = 0.45f; 
				price = 25000; 
				break;
			case 6: 
				speed = 0.675f; 
				brake = 0.6f; 
				maneuver = 0.46f; 
				price = 30000; 
				break;
			case 7: 
				speed = 0.7f; 
				brake = 0.65f; 
				maneuver = 0.47f; 
				price = 35000; 
				break;
			case 8: 
				speed = 0.75f; 
				brake = 0.75f; 
				maneuver = 0.55f; 
				price = 50000; 
				isNew = false;
				break;
			case 9: 
				speed = 0.8f; 
				brake = 0.8f; 
				maneuver = 0.57f; 
				price = 100000; 
				isNew = true;
				break;
		}
	}
	public static  void LoadCarBodyTexture(int carIndex, int colorIndex, Material mat)
	{
		// Names are one-based, so carIndex 2 with colorIndex 3 gives "car3Textures/gunmetal_car3".
		string carTexturePath = "car" + (carIndex + 1) + "Textures/";

		Color tint = new Color( 128.0f / 255.0f, 128.0f / 255.0f , 128.0f / 255.0f);

		// A colorIndex outside 0 to 4 appends nothing, so the path names only the folder.
		switch (colorIndex)
		{
			case 0: 
				carTexturePath += "red_car" + (carIndex + 1);
				break;
			case 1: 
				carTexturePath += "green_car" + (carIndex + 1);
				break;
			case 2:
				carTexturePath += "blue_car" + (carIndex + 1);
				break;
			case 3: 
				carTexturePath += "gunmetal_car" + (carIndex + 1);
				break;
			case 4: 
				carTexturePath += "silver_car" + (carIndex + 1);
				break;
			default:break;
		}
	

		mat.SetColor ("_MainTint", tint);
		mat.SetTexture ("_MainTex",Resources.Load (carTexturePath) as Texture);
	}

	public static void LoadWheelTexture(int wheelIndex, Material mat,bool isHighQuality)
	{
		// wheelIndex 0 gives "wheels/wheel1", with "_NORM" and "_SPEC" added for the normal and
		// specular maps.
		string wheelMatTexturePath = "wheels/wheel" + (wheelIndex + 1);
		string wheelBumpTexturePath = "wheels/wheel" + (wheelIndex + 1) + "_NORM";
		string wheelSpecTexturePath = "wheels/wheel" + (wheelIndex + 1)+ "_SPEC";
		mat.SetTexture ("_MainTex",Resources.Load (wheelMatTexturePath) as Texture);
		// When quality is low, only the main texture is set, and the existing bump and spec maps
		// stay as they are.
		if (isHighQuality ) 
		{
			mat.SetTexture ("_BumpMap",Resources.Load (wheelBumpTexturePath) as Texture);
			mat.SetTexture ("_SpecMap",Resources.Load (wheelSpecTexturePath) as Texture);
		}
	}
}
