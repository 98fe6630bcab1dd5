/*
 * A serializable float that the Current and Max setters keep between min and max. The constructors
 * store values without clamping. The + and - operators return a clamped copy and leave the operand
 * unchanged.
 */
using UnityEngine;

[System.Serializable]
public class LimitedFloat {
    [SerializeField]
    private float min;
    [SerializeField]
    private float max;
    [SerializeField]
    private float current;

    public LimitedFloat(float argStartValue) {
        current = argStartValue;
        min = float.MinValue;
        max = float.MaxValue;
    }

    public LimitedFloat(float argStartValue, float argMin, float argMax) {
        current = argStartValue;
        min = argMin;
        max = argMax;
    }

    public LimitedFloat(LimitedFloat argCopy)
    {
        min = argCopy.Min;
        max = argCopy.Max;
        current = argCopy.Current;
    }

    public float Min
    {
        get { return min; }
        set { min = value; }
    }

    public float Max
    {
        get { return max; }
        // A Max set below min is raised to min; Min has no matching check.
        set { max = Mathf.Clamp(value, min, float.MaxValue); }
    }

    public float Current
    {
        get { return current; }
        set { current = Mathf.Clamp(value, min, max); }
    }

    public static LimitedFloat operator +(LimitedFloat argLHS, float argRHS)
    {
        // Example: with a range of 0 to 10 and current 8, adding 5 gives a copy whose Current is
        // 10.
        LimitedFloat lResult = new LimitedFloat(argLHS);
        lResult.Current += argRHS;
        return lResult;
    }

    public static LimitedFloat operator -(LimitedFloat argLHS, float argRHS)
    {
        LimitedFloat lResult = new LimitedFloat(argLHS);
        lResult.Current -= argRHS;
        return lResult;
    }
}
