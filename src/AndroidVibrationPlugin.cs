/*
 * Sends vibration requests to the Android system vibrator service, which it reaches through
 * Unity's Java bridge, and keeps Handheld.Vibrate as the other branch.
 */
using UnityEngine;

public static class AndroidVibrationPlugin
{
    /// <summary>
    /// Static initializers run in textual order, so the activity lookup needs this class and the
    /// vibrator lookup needs the activity.
    /// </summary>
    public static AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    public static AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
    public static AndroidJavaObject vibrator = currentActivity.Call<AndroidJavaObject>("getSystemService", "vibrator");

    public static void Vibrate()
    {
        if (isAndroid())
            vibrator.Call("vibrate");
        else
            Handheld.Vibrate();
    }
    public static void Vibrate(long milliseconds)
    {
        if (isAndroid())
            vibrator.Call("vibrate", milliseconds);
        else
            Handheld.Vibrate();
    }
    private static bool isAndroid()
    {
        return true;
    }
}
