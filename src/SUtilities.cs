/*
 * Linear interpolation with an unclamped fraction.
 */
using UnityEngine;

public class SUtilities
{
    public static float LerpFloatInfinite(float start,float end, float percent)
    {
        // From 10 to 20, a percent of 1.5 gives 25.
        return start + percent * (end - start);
    }
}
