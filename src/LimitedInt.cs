/*
 * The integer counterpart of LimitedFloat, with the same rules: clamping happens in the Current
 * and Max setters, not in the constructors, and the operators build a copy before clamping.
 */
using UnityEngine;

[System.Serializable]
public class LimitedInt
{
    [SerializeField]
    private int min;
    [SerializeField]
    private int max;
    [SerializeField]
    private int current;

    /// <summary>
    /// The single-value form leaves the bounds at the full int range.
    /// </summary>
    public LimitedInt(int argStartValue)
    {
        current = argStartValue;
        min = int.MinValue;
        max = int.MaxValue;
    }

    public LimitedInt(int argStartValue, int argMin, int argMax)
    {
        current = argStartValue;
        min = argMin;
        max = argMax;
    }

    public LimitedInt(LimitedInt argCopy)
    {
        min = argCopy.min;
        max = argCopy.max;
        current = argCopy.current;
    }

    public int Min
    {
        get { return  min; }
        set { min = value; }
    }

    public int Max
    {
        get { return max; }
        set { max = Mathf.Clamp(value, min, int.MaxValue); }
    }

    public int Current
    {
        get { return current; }
        set { current = Mathf.Clamp(value, min, max); }
    }

    public static LimitedInt operator +(LimitedInt argLHS, int argRHS)
    {
        LimitedInt lResult = new LimitedInt(argLHS);
        lResult.Current += argRHS;
        return lResult;
    }

    public static LimitedInt operator -(LimitedInt argLHS, int argRHS)
    {
        // Example: with a range of 0 to 5 and current 2, subtracting 3 gives -1, which the copy
        // clamps to 0.
        LimitedInt lResult = new LimitedInt(argLHS);
        lResult.Current -= argRHS;
        return lResult;
    }
}
