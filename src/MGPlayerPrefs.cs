using UnityEngine;

/// <summary>
/// PlayerPrefs for progress that is also kept in the cloud store: a cloud write is synchronised.
/// </summary>
public static class MGPlayerPrefs {

    public static bool HasKey(string key, bool cloud) {
        return PlayerPrefs.HasKey(key);
    }

    public static int GetInt(string key, bool cloud) {
        return PlayerPrefs.GetInt(key);
    }

    public static void SetInt(string key, int value, bool cloud) {
        PlayerPrefs.SetInt(key, value);
        if (cloud) Prime31.P31Prefs.synchronize();
    }
}
