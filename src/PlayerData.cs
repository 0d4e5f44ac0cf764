/*
 * Keeps one surviving instance of this component across scene loads and exposes app settings,
 * account flags and counters as static properties stored in PlayerPrefs. Booleans are stored as 1
 * or 0 ints, and each getter's default decides the value before a key has ever been written. Every
 * setter writes and then calls PlayerPrefs.Save at once, so a change persists even if the app
 * stops right after. The properties are static and work without the instance; only the Coins
 * setter reaches another class, playing a sound through SoundManager.
 */
using UnityEngine;

public class PlayerData : MonoBehaviour
{
    public static PlayerData instance;

    public static int LastRubrik = 74575;
    public static int LastVideoID;

    /// <summary>
    /// The first instance to wake is kept and marked to survive scene loads. Any later copy, such
    /// as one placed again in a reloaded scene, destroys its own GameObject, so only one remains.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }


    public static bool FirstAccess
    {
        get
        {
            // The default of 1 makes this read true on a fresh install until something sets it to
            // false.
            return PlayerPrefs.GetInt("FirstAccess", 1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("FirstAccess", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public static bool Sound
    {
        get
        {
            return PlayerPrefs.GetInt("settings.sound", 1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("settings.sound", value ? 1 : 0);
            PlayerPrefs.Save();
        }

    }

    public static int Coins
    {
        get
        {
            // A player who has never saved a coin count starts with 100.
            return PlayerPrefs.GetInt("Coins", 100);
        }
        set
        {
            // This compares against the stored value before it is overwritten, so the order
            // matters: stored 100 and set 120 plays the coin sound, while set 80 or set 100 stays
            // silent. SoundManager.instance must exist whenever the count increases.
            if (value > PlayerData.Coins)
            {
                SoundManager.instance.PlaySound(SoundManager.Sounds.COINS);
            }

            PlayerPrefs.SetInt("Coins", value);
            PlayerPrefs.Save();
        }
        
        }

    public static bool RateApp
    {
        get
        {
            return PlayerPrefs.GetInt("RateApp", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("RateApp", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public static bool LikeApp
    {
        get
        {
            return PlayerPrefs.GetInt("LikeApp", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("LikeApp", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
    public static int SongAdNumber
    {
        get
        {
            // Reads 3 until a value has been saved.
            return PlayerPrefs.GetInt("songs.ad.number", 3);
        }
        set
        {
            PlayerPrefs.SetInt("songs.ad.number", value);
            PlayerPrefs.Save();
        }
    }

    public static bool SongAdPremium
    {
        get
        {
            return PlayerPrefs.GetInt("songs.ad.premium", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("songs.ad.premium", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public static bool Music
    {
        get
        {
            return PlayerPrefs.GetInt("settings.music", 1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("settings.music", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public static bool PushNotificationsEnabled
    {
        get
        {
            return PlayerPrefs.GetInt("notification.push.enabled", 1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("notification.push.enabled", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public static bool LocalNotificationsEnabled
    {
        get
        {
            return PlayerPrefs.GetInt("notification.local.enabled", 1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("notification.local.enabled", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public static string CurrentLanguage
    {
        get
        {
            // Returns an empty string when no language has been saved.
            return PlayerPrefs.GetString("smart.language", string.Empty);
        }
        set
        {
            PlayerPrefs.SetString("smart.language", value);
            PlayerPrefs.Save();
        }
    }

    public static bool LoadedData
    {
        get
        {
            // Unlike most flags here, this defaults to true.
            return PlayerPrefs.GetInt("data.loaded", 1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("data.loaded", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public static string LoadedDataCampaign
    {
        get
        {
            return PlayerPrefs.GetString("data.loaded.campaign", string.Empty);
        }
        set
        {
            PlayerPrefs.SetString("data.loaded.campaign", value);
            PlayerPrefs.Save();
        }
    }

    public static bool AchFirstTime
    {
        get
        {
            return PlayerPrefs.GetInt("achievements.first_time", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("achievements.first_time", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public static bool ConnectedBefore
    {
        get
        {
            return PlayerPrefs.GetInt("achievements.connected_before", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("achievements.connected_before", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public static bool IsAchievementUnlocked(string id)
    {
        // The key is a fixed prefix plus the id. GetInt without a default returns 0 for a missing
        // key, so any id never unlocked reads as locked.
        return PlayerPrefs.GetInt("achievements.list." + id) == 1;
    }

    public static void UnlockAchievement(string id)
    {
        // Only writes 1; nothing in this class sets an achievement back to locked.
        PlayerPrefs.SetInt("achievements.list." + id, 1);
        PlayerPrefs.Save();
    }

    public static int DatabaseVersion
    {
        get
        {
            // Reads 0 until a version has been stored.
            return PlayerPrefs.GetInt("database.version", 0);
        }
        set
        {
            PlayerPrefs.SetInt("database.version", value);
            PlayerPrefs.Save();
        }
    }

    public static bool LoggedInBefore
    {
        get
        {
            return PlayerPrefs.GetInt("dvlogin.logged", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("dvlogin.logged", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public static string LoginUser
    {
        get
        {
            return PlayerPrefs.GetString("dvlogin.user", string.Empty);
        }
        set
        {
           PlayerPrefs.SetString("dvlogin.user", value);
            PlayerPrefs.Save();
        }
    }

    public static string LoginPassword
    {
        get
        {
            return PlayerPrefs.GetString("dvlogin.password", string.Empty);
        }
        set
        {
            PlayerPrefs.SetString("dvlogin.password", value);
            PlayerPrefs.Save();
        }
    }

    public static string LoginCountry
    {
        get
        {
            return PlayerPrefs.GetString("dvlogin.country", string.Empty);
        }
        set
        {
            PlayerPrefs.SetString("dvlogin.country", value);
            PlayerPrefs.Save();
        }
    }

    public static bool LoggedInOnce
    {
        get
        {
            return PlayerPrefs.GetInt("dvlogin.loggedonce", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("dvlogin.loggedonce", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public static bool SubscribedThroughStore
    {
        get
        {
            return PlayerPrefs.GetInt("dvlogin.store", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("dvlogin.store", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public static bool VRModeEnabled
    {
        get
        {
            return PlayerPrefs.GetInt("vrmode.enabled", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("vrmode.enabled", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
}
