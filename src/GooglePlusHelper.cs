using UnityEngine;

/// <summary>
/// Google Play sign-in: the phone calls onLoginSucceeded when the sign-in completes.
/// </summary>
public class GooglePlusHelper {

	public delegate void GoogleLoginAction(bool isShow);
	public static event GoogleLoginAction OnFirstLogin;

	public static void onLoginSucceeded() {
		bool isFirstLogin = !GameData.isSocialEnabled;
		GameData.isSocialEnabled = true;
		GameData.SaveGameData();
		if (isFirstLogin && OnFirstLogin != null) {
			OnFirstLogin(true);
		}
	}
}
