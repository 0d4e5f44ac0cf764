/*
 * Opens the Android system cast settings screen by building an Intent for
 * Settings.ACTION_CAST_SETTINGS through the Java bridge and starting it from Unity's current
 * activity.
 */
using UnityEngine;

public class CasterManager : MonoBehaviour
{
    public static void Cast()
    {
        AndroidJavaClass _androidIntentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaClass _androidSettingsClass = new AndroidJavaClass("android.provider.Settings");
        // The action string is read from the Settings class at runtime rather than written out.
        AndroidJavaObject _actionCastSettings = new AndroidJavaObject("android.content.Intent", _androidSettingsClass.GetStatic<string>("ACTION_CAST_SETTINGS"));

        AndroidJavaClass _unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject _currentActivity = _unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        _currentActivity.Call("startActivity", _actionCastSettings);
    }
}
