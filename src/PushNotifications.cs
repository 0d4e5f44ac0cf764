/*
 * Exposes push-notification enablement as a static property that forwards reads and writes to the
 * flag persisted by PlayerData.
 */
using UnityEngine;

public class PushNotifications : MonoBehaviour
{
    private const string appId = "YOUR_PUSH_APP_ID";
    private const string androidNumber = "YOUR_ANDROID_SENDER_ID";

    public static bool Enabled
    {
        get
        {
            return PlayerData.PushNotificationsEnabled;
        }
        set
        {
            PlayerData.PushNotificationsEnabled = value;
        }
    }
}
