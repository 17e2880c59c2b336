/*
 * Opens Android's share flow for a piece of plain text through Unity's Java bridge.
 */
using System;
using UnityEngine;

public class SocialUtility
{
    public static void ShareText(string text)
    {
        // Null or empty text returns without opening anything.
        if (String.IsNullOrEmpty(text))
        {
            return;
        }

        // Builds an ACTION_SEND intent of type text/plain with a fixed subject and the given text,
        // then starts it from Unity's current activity. AndroidJavaClass needs the Android
        // runtime.
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "SUBJECT");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
    }
}
