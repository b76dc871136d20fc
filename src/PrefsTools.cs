/*
 * Saves and reads app settings in Unity PlayerPrefs under fixed key strings: the API environment,
 * guide progress and two guide counts, a review value and a find count. The named getters and
 * setters wrap the generic Put and Get helpers for string, int and float. Every Put calls
 * PlayerPrefs.Save straight after setting the value, and every Get returns the given default when
 * the key is absent.
 */
using UnityEngine;

public class PrefsTools
{
    /// <summary>
    /// These key fields are public static and not readonly, so reassigning one changes the key that
    /// both its getter and its setter use.
    /// </summary>
    public static string PlayerPrefs_UserGuide = "PlayerPrefs_UserGuide";
    public static string PlayerPrefs_Guide01Count = "PlayerPrefs_Guide01Count";
    public static string PlayerPrefs_Guide02Count = "PlayerPrefs_Guide02Count";

    public static string PlayerPrefs_Api_Env = "PlayerPrefs_Api_Env";
    public static string PlayerPrefs_Review = "PlayerPrefs_Review";
    public static string PlayerPrefs_Find_Count = "PlayerPrefs_Find_Count";

    public static void SetApiEnv(string apiEnv)
    {
        PutStringData(PlayerPrefs_Api_Env, apiEnv);
    }

    public static string GetApiEnv()
    {
        // When no environment has been stored, this returns "debug".
        return GetStringData(PlayerPrefs_Api_Env, "debug");
    }

    public static void setGuideData(int value)
    {
        PutIntData(PlayerPrefs_UserGuide, value);
    }

    public static int getGuideData()
    {
        // A zero result cannot tell "never set" apart from a stored 0.
        return GetIntData(PlayerPrefs_UserGuide, 0);
    }

    public static void SetGameReview(int value)
    {
        PutIntData(PlayerPrefs_Review, value);
    }

    public static void SetGuide01Count(int count)
    {
        PutIntData(PlayerPrefs_Guide01Count, count);
    }

    public static int GetGuide01Count()
    {
        return GetIntData(PlayerPrefs_Guide01Count,0);
    }

    public static void SetGuide02Count(int count)
    {
        PutIntData(PlayerPrefs_Guide02Count, count);
    }

    public static int GetGuide02Count()
    {
        return GetIntData(PlayerPrefs_Guide02Count,0);
    }

    public static int GetGameReview()
    {
        return GetIntData(PlayerPrefs_Review, 0);
    }

    public static void SetFindCount(int value)
    {
        PutIntData(PlayerPrefs_Find_Count, value);
    }

    public static int GetFindCount()
    {
        return GetIntData(PlayerPrefs_Find_Count, 0);
    }

    public static void PutStringData(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        // Saving after each write makes the value persist straight away, at the cost of one disk
        // write per call.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The optional default is an empty string, so callers that omit it get "" for a missing key.
    /// </summary>
    public static string GetStringData(string key, string defValue = "")
    {
        return PlayerPrefs.GetString(key, defValue);
    }

    public static void PutIntData(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }

    public static int GetIntData(string key, int defValue)
    {
        return PlayerPrefs.GetInt(key, defValue);
    }

    public static void PutFloatData(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
        PlayerPrefs.Save();
    }

    public static float GetFloatData(string key, float defValue)
    {
        return PlayerPrefs.GetFloat(key, defValue);
    }

    /// <summary>
    /// Unlike the Put methods, neither delete method calls Save afterwards.
    /// </summary>
    public static void DeleteData(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            PlayerPrefs.DeleteKey(key);
        }
    }

    public static void DeleteAll()
    {
        // Clears every PlayerPrefs key, including keys that are not defined in this class.
        PlayerPrefs.DeleteAll();
    }

}
