using UnityEngine;

public static class TruckerAchievements {

    /// <summary>
    /// Reports the stored total of one kind, "distance" read from "truck_distance".
    /// </summary>
    public static void updateAchievements(string kind) {
        string key = "truck_" + kind;
        Social.ReportProgress(key, PlayerPrefs.GetFloat(key), null);
    }
}
