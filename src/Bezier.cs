using UnityEngine;

public static class Bezier
{
    /// <summary>
    /// Point at t of the cubic Bezier curve from p0 to p3 with control points p1 and p2: t = 0
    /// gives p0 and t = 1 gives p3. t is not clamped.
    /// </summary>
    public static Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        float u = 1f - t;
        return u * u * u * p0 + 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t * p3;
    }
}
