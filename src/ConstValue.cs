/*
 * Platform flags are read once from Application.platform when the class initializes, alongside a
 * fixed safe-area height. platformString returns "IOS" or "Android" on those devices and reports
 * every other platform, editors included, as "Windows".
 */
using UnityEngine;
public class ConstValue {
    //platform define
    public static bool isLog = false;
    public static bool isIOS = Application.platform == RuntimePlatform.IPhonePlayer;
    public static bool isAndroid = Application.platform == RuntimePlatform.Android;
    public static bool isEditor = (Application.platform == RuntimePlatform.WindowsEditor)
                               || (Application.platform == RuntimePlatform.OSXEditor)
                               || (Application.platform == RuntimePlatform.LinuxEditor);
    /// <summary>
    /// True only on iOS or Android players, and false in the editors.
    /// </summary>
    public static bool IsNativePlatform() {
        return isIOS || isAndroid;
    }

    //safe area
    public static float SaveAreaHeight = 40f;

    public static string platformString
    {
        get
        {
            if (isIOS)
            {
                return "IOS";
            }
            if (isAndroid) {
                return "Android";
            }
            return "Windows";
        }
    }
}
