/// <summary>
/// Serializable level record: whether it is unlocked and how many checkpoints it has.
/// </summary>
[System.Serializable]
public class SingleLevel {
    public bool unlocked;
    public int checkpointsNumber;
}
