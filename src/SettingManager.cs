/*
 * Keeps four on/off user settings in PlayerPrefs as 0 or 1 and exposes them as static bool
 * properties, so no instance is needed; setters write through SetInt and Save flushes them to
 * storage, which SettingPageManager calls when it is destroyed or the app quits.
 */
using UnityEngine;

public class SettingManager : MonoBehaviour {

    #region Variables

    private const string NOTIFICATION = "Notification";

    private const string FX_SOUND = "FxSound";

    private const string BGM_SOUND = "BgmSound";

    private const string SYNC_CONTACT = "SyncContact";

    #endregion
    
    #region Unity functions

    #endregion

    #region Public functions
    
    #endregion

    #region Private functions

    #endregion

    #region Public accesser

    public static bool Notification {
        get {
            // A missing key returns the default 1, so each setting reads as on until it is first
            // set; only the exact stored value 1 counts as true.
            return PlayerPrefs.GetInt(NOTIFICATION, 1) == 1;
        }
        set {
            PlayerPrefs.SetInt(NOTIFICATION, value ? 1 : 0);
        }
    }

    public static bool FxSound {
        get {
            return PlayerPrefs.GetInt(FX_SOUND, 1) == 1;
        }
        set {
            PlayerPrefs.SetInt(FX_SOUND, value ? 1 : 0);
        }
    }

    public static bool BgmSound {
        get {
            return PlayerPrefs.GetInt(BGM_SOUND, 1) == 1;
        }
        set {
            PlayerPrefs.SetInt(BGM_SOUND, value ? 1 : 0);
        }
    }

    public static bool SyncContact {
        get {
            return PlayerPrefs.GetInt(SYNC_CONTACT, 1) == 1;
        }
        set {
            PlayerPrefs.SetInt(SYNC_CONTACT, value ? 1 : 0);
        }
    }

    public static void Save() {
        PlayerPrefs.Save();
    }

    #endregion

}
