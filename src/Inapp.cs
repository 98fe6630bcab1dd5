/// <summary>
/// A product bought with coins.
/// </summary>
[System.Serializable]
public class Inapp {
    public int coinPrice;
    public bool unlocked;
}
