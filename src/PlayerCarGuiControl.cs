/*
 * In Start, builds this car's PlayerCarDef and applies its saved colour and wheel. The setters
 * rely on Start having run: each stores the choice, saves it and reapplies the texture.
 */
using UnityEngine;

public class PlayerCarGuiControl : MonoBehaviour
{
	public int carIndex;
	public PlayerCarDef playerCarDef;
 	public Material bodyColorMat;
	public Material wheelMat;
	
	void Start () 
	{
		playerCarDef = new PlayerCarDef (carIndex);
		PlayerCarDef.LoadCarBodyTexture (carIndex, playerCarDef.bodyColorIndex, bodyColorMat);
		PlayerCarDef.LoadWheelTexture (playerCarDef.wheelIndex, wheelMat, true);
	}

	public void SetBodyColor(int ColorInx)
	{
		playerCarDef.bodyColorIndex = ColorInx;
		playerCarDef.save ();
		PlayerCarDef.LoadCarBodyTexture (carIndex, ColorInx, bodyColorMat);
	}

	public void SetWheel(int wheelInx)
	{
		playerCarDef.wheelIndex = wheelInx;
		playerCarDef.save ();
		PlayerCarDef.LoadWheelTexture (wheelInx, wheelMat, true);
	}
}
