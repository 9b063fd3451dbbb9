// Stand-ins for the third-party packages the scripts use: EasyFontTextMesh (a text mesh that keeps
// its text), MotionBlur and Vignetting (image effects that keep their settings), NerdGPG (Google
// Play games: prints what is asked) and the Facebook SDK (signs in a local player, prints what is
// posted). Plain stand-ins: nothing renders and no service is reached.
using System;
using UnityEngine;

public class EasyFontTextMesh : MonoBehaviour
{
    public string Text = "";
}

public class MotionBlur : MonoBehaviour
{
}

public class Vignetting : MonoBehaviour
{
    public float intensity, blurSpread, blur;
}

public class NerdGPG
{
    static readonly NerdGPG instance = new NerdGPG();
    public static NerdGPG Instance() { return instance; }

    public void unlockAchievement(string id, Action<bool> callback) { Debug.Log("NerdGPG: achievement " + id + " unlocked"); }
    public void incrementAchievement(string id, int steps, Action<bool> callback) { Debug.Log("NerdGPG: achievement " + id + " incremented by " + steps); }
    public void showLeaderBoards(string id) { Debug.Log("NerdGPG: leaderboard " + id + " shown"); }
}

namespace Facebook
{
    public static class FB
    {
        public static bool IsLoggedIn { get; private set; }
        public static string UserId { get; private set; }
        public static string UserName { get; private set; }

        /// <summary>Signs in the local player at once and answers the callback.</summary>
        public static void Login(Action<bool> callback)
        {
            IsLoggedIn = true;
            UserId = "local";
            UserName = Environment.UserName;
            Debug.Log("Facebook: signed in as " + UserName);
            callback(true);
        }

        public static void Feed(string message) { Debug.Log("Facebook: posted \"" + message + "\""); }
    }
}
