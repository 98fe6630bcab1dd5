/// <summary>
/// Reads the current level's checkpoint count through the ScreenController singleton, beside a
/// one-value truck enum.
/// </summary>
public class Levels {

    public enum TruckTypes {
        BUS
    }

    public static int getCheckpointsNumber() {
        return ScreenController.getInstance().currentLevel.checkpointsNumber;
    }
}
