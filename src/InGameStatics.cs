/*
 * Holds one run's score and counters as statics. Overtakes pay combo points, defeats pay a flat
 * 1000, and Update expires combos and adds timed speed bonuses during GAMEPLAY. reset does not
 * clear maxSpeed or the two timers.
 */
using UnityEngine;

public class InGameStatics : MonoBehaviour 
{
	public static int score = 0;
	
	public static int closeOverTakeCount;
	public static int closeOverTakeComboCount;
	public static float distanceInHighSpeed = 0;
	public static float distance = 0;
	public static float distanceInWrongDir = 0;
	
	public static float maxSpeed;
	
	public static int defeatedCount;
	
	public static int IncCloseOverTakeCount()
	{
		closeOverTakeCount++;
		// Increments, then caps the combo at 10, so each overtake pays 100 to 1000; the third in a
		// combo pays 300.
		closeOverTakeComboCount = Mathf.Min(10,closeOverTakeComboCount += 1);
		comboTimeCount = 0;
		score += 100 * closeOverTakeComboCount;
		return 100 * closeOverTakeComboCount;
	}
	
	public static int IncDefeatedCount()
	{
		defeatedCount++;
		int _score = 1000;
		
		score += _score;
		
		return _score;
	}
	
	private static float scoreTimeCount;
	
	/// <summary>
	/// Timeouts are per-instance inspector values, while the timers they are compared against are
	/// static.
	/// </summary>
	public float scoreTimeOut;

	private static float comboTimeCount;
	public float comboTimeOut;
	
	
	public static void reset()
	{
		score = 0;
		closeOverTakeCount = 0;
		closeOverTakeComboCount = 0;
		distanceInHighSpeed = 0;
		distance = 0;
		distanceInWrongDir = 0;
		defeatedCount = 0;
	}
	
	void Start () 
	{
	
	}
	
	void Update () 
	{
		if(GameStates.CURRENT_GAME_STATE == (int)GameOverState.GAMEPLAY)
		{
			comboTimeCount += Time.deltaTime;
			
			scoreTimeCount += Time.deltaTime;
			
			// The combo timer keeps running after the timeout, so the combo stays at 0 until the
			// next overtake resets the timer.
			if(comboTimeCount >= comboTimeOut)
			{
				closeOverTakeComboCount = 0;
			}
			
			// Every scoreTimeOut seconds, adds 25 at or above HIGH_SPEED, or 10 at 70 or above.
			if(scoreTimeCount >= scoreTimeOut)
			{
				scoreTimeCount = 0;
				
				if(PlayerCarControl.currentSpeed >= GameData.HIGH_SPEED)
				{
					score += 25;
				}
				else if(PlayerCarControl.currentSpeed >= 70)
				{
					score += 10;
				}
			}
		}
	}
}
