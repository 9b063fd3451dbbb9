using UnityEngine;

/// <summary>
/// Scales positions laid out on an 800 by 480 screen to the real screen.
/// </summary>
public class Gh
{
	public static float getX(float x) {
		return x * Screen.width / 800f;
	}

	public static float getY(float y) {
		return y * Screen.height / 480f;
	}

	public static float ScnToNormX(float px) {
		return px / Screen.width;
	}

	/// <summary>
	/// Scales x by the screen's aspect over that of 800 by 480, so it is unchanged at 800 by 480.
	/// </summary>
	public static float getNormX(float x) {
		return x * ((float)Screen.width / Screen.height) / (800f / 480f);
	}
}
