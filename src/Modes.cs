using System;

/// <summary>
/// A game mode: its difficulty and its levels in order.
/// </summary>
[Serializable]
public class Modes {

    public enum ModeTypes {
        EASY,
        NORMAL,
        EXPERT
    }

    public ModeTypes difficulty;
    public SingleLevel[] levels;

    /// <summary>
    /// The level after ScreenController's current one, or null after the last.
    /// </summary>
    public SingleLevel getNextLevel() {
        int index = Array.IndexOf(levels, ScreenController.getInstance().currentLevel);
        return index + 1 < levels.Length ? levels[index + 1] : null;
    }
}
