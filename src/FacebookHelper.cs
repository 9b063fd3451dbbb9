/*
 * A single shared instance is made on the first getInstance. Init starts FB.Login, and on success
 * onLogin sets the Facebook flag and stores the user id and name in GameData. It saves them, then
 * raises OnFirstLogin if there are subscribers. A failed login changes nothing.
 */
using UnityEngine;
using Facebook;

/// <summary>
/// Facebook sign-in and score sharing through the Facebook SDK.
/// </summary>
public class FacebookHelper {

	public delegate void FacebookInitAction();
	public static event FacebookInitAction OnFirstLogin;

	private static FacebookHelper instance;

	public static FacebookHelper getInstance() {
		if (instance == null) {
			instance = new FacebookHelper();
		}
		return instance;
	}

	public void Init() {
		FB.Login(onLogin);
	}

	private void onLogin(bool isLoggedIn) {
		if (!isLoggedIn) {
			return;
		}
		GameData.isFacebookEnabled = true;
		GameData.meId = FB.UserId;
		GameData.meName = FB.UserName;
		GameData.SaveGameData();
		if (OnFirstLogin != null) {
			OnFirstLogin();
		}
	}

	public void shareScoreOnFacebook(int score) {
		FB.Feed(GameData.meName + " scored " + score + " points.");
	}
}
