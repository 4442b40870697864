using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ShareAndRate : MonoBehaviour
{
    private static string ANDROID_ID = "com.CyleRel.DodgeballArena";
    private static string IOS_ID = "000000000000";
    /// <summary>
    /// Combination of the strings to share
    /// </summary>
    private string subject = "Download Dodgeball Arena!";
    private string body = "Get fun and test your aiming and reflexes in Dodgeball Arena! Play in a Trampoline Park and check out our new Runner mode. http://play.google.com/store/apps/details?id=" + ANDROID_ID;

   
    /// <summary>
    /// Share text, with a application chooser in Android
    /// </summary>
    public void OnAndroidTextSharingClick()
    {

        StartCoroutine(ShareAndroidText());

    }


    private IEnumerator ShareAndroidText()
    {

        yield return new WaitForEndOfFrame();
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body);
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Via");
        currentActivity.Call("startActivity", jChooser);
    }

    public void OniOSTextSharingClick()
    {

    }
    public void RateUs()
    {
        #if UNITY_ANDROID
        Application.OpenURL("market://details?id=" + ANDROID_ID);
        #elif UNITY_IOS
        Application.OpenURL("itms://itunes.apple.com/de/app/apple-store/id553943163?mt=8");
        #endif
        string eventName = "rateUs";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("shown", 1);
        UnityEngine.Analytics.Analytics.CustomEvent(eventName, parameters);
    }
}
