/*
 * Shows a native Android alert dialog from Unity, reaching the current activity through JNI and
 * caching it in static fields after the first call.
 */
using UnityEngine;

public class AndroidUtil
{
    static AndroidJavaClass unityPlayer;
    static AndroidJavaObject activity;

    public static void ShowAlertDialog(string title, string message)
    {
        if (unityPlayer == null)
        {
            unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        }
        if (activity == null)
        {
            activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }

        // Android only allows views to be created on its UI thread, so the dialog is built inside
        // a runnable posted there instead of on Unity's thread.
        activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            AndroidJavaObject alert = new AndroidJavaObject("android.app.AlertDialog$Builder", activity);
            alert.Call<AndroidJavaObject>("setTitle", title)
                 .Call<AndroidJavaObject>("setMessage", message)
                 .Call<AndroidJavaObject>("create")
                 .Call("show");
        }));
    }
}
