using UnityEngine;

/// <summary>
/// A bus of the garage.
/// </summary>
[System.Serializable]
public class SingleTruck {
    public int num;
    public string vehicletName;
    public string imageAtlasName;
    public string imageName;
    public float maxSatisfaction = 100;
    public int passengersNumber;
    public int protectionLevel;
    public float fuelCapacity;
    public int collisions;
    public Inapp inapp;

    /// <summary>
    /// The seats shared over the current level's stops, at least one a stop.
    /// </summary>
    public int GetPassengersPerStop() {
        return Mathf.Max(1, passengersNumber / Mathf.Max(1, Levels.getCheckpointsNumber()));
    }

    public bool IsUnlocked() {
        return inapp == null || inapp.unlocked;
    }
}
